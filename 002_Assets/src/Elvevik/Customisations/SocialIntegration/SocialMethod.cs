namespace Elvevik.Social
{
	// SocialMethod - the ways a share goes out, as flags (a share's supported ways, a reward's ways); MMS is the message way's other name
	[System.Flags]
	public enum SocialMethod
	{
		None = 0,
		Facebook = 1,
		Twitter = 2,
		Mail = 4,
		iMessage = 8,
		MMS = iMessage,
		Photo = 16,
		All = Facebook | Twitter | Mail | iMessage | Photo
	}
}
