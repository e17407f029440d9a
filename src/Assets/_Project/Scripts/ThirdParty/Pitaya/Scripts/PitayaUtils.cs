namespace Pitaya
{
	public static class PitayaUtils
	{
		/// <summary>Set when the user data saved on the device could not be read: the start does not
		/// treat the user as new then.</summary>
		public static bool DataError { get; set; }
	}
}
