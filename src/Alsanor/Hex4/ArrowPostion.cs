namespace Alsanor.Hex4
{
	// Where a tutorial step's arrow points; tutorial steps name it (EnumUtils.ParseEnum).
	public enum ArrowPostion
	{
		/// <summary>
		/// Tutorial data names these values, so renaming one breaks its parse.
		/// </summary>
		None,
		Boost1,
		Boost2,
		Boost3,
	}
}
