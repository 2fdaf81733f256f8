namespace Elvevik.Social
{
	// SocialType - what a share asks for: a plain share, an invite to friends, or a rating of the app
	public enum SocialType
	{
		Share,
		Invite,
		Rate
	}
}
