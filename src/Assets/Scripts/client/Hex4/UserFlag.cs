namespace Alsanor.Hex4
{
	// One-time flags of the user, kept as bits (User.SetFlag, IsSetFlag).
	public enum UserFlag
	{
		ShowRename = 1,
		Invited = 2,
	}
}
