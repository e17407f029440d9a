namespace Alsanor.Hex4
{
	// A mail of the local_mail config that the game sends itself: its reward and the keys of its texts.
	public class LocalMailData
	{
		public string mid { get; set; }
		public int reward_id { get; set; }
		public string title_key { get; set; }
		public string desc_key { get; set; }
	}
}
