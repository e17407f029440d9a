// Stand-in for the Hex4 game server (Pitaya): a mail the server keeps for its receiver until mail/receive
// takes it away (hearts and heart requests that players send, the notice of a new friend, a check-in day's reward).
namespace Pitaya.Server
{
	public class Mail
	{
		public string mid;

		// "heart", "ask_heart" (mail/send) or "friend" (someone made the receiver a friend)
		public string type;

		// the sender's user id, and its name and avatar when it sent the mail
		public string sender;
		public string name;
		public string avatar;

		public int num;

		// a "reward" mail (a check-in day's): the local mail (local_mail config) whose reward it gives
		public string local_mid;

		// when it was sent, in seconds since 1970 (UTC)
		public long time;
	}
}
