namespace Elvevik.Social
{
	// IStringSocialiser - a last pass over a socialised share text (SocialManager.SocialiseString)
	public interface IStringSocialiser
	{
		string Socialise(string text);
	}
}
