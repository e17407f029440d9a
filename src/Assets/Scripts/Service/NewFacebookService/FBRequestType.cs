namespace Alsanor.Hex4
{
	/// <summary>The Facebook app requests the game sends and answers (the inbox handles each).</summary>
	public static class FBRequestType
	{
		public static readonly string[] all =
		{
			"ask_for_life",
			"send_life",
			"thanks_for_life",
			"ask_for_energy",
			"send_energy",
			"thanks_for_energy",
			"ask_for_boost_speedup",
			"send_boost_speedup",
			"ask_for_companion_precharge",
			"send_companion_precharge"
		};
	}
}
