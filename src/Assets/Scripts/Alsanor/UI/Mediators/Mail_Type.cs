namespace Alsanor.Hex4
{
	// A mail's type as the server and the local mails give it (MailData.type).
	public static class Mail_Type
	{
		public const string heart = "heart";
		public const string ask_heart = "ask_heart";
		public const string friend = "friend";
		public const string reward = "reward";
	}
}
