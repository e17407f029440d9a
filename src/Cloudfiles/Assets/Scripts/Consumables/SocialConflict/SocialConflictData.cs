/// <summary>
/// Describes one social-account conflict: its kind, the conflicting user's id and data, and the
/// social provider details, all filled in by the constructor into public fields.
/// </summary>
public class SocialConflictData
{
	public SocialConflictData.SocialConflictType conflictType;

	public string conflictUserId;

	public Alsanor.Hex4.IUser conflictUserData;

	public SocialData conflictSocialData;

	public SocialConflictData(Alsanor.Hex4.IUser userDataParam, SocialConflictData.SocialConflictType conflictTypeParam, SocialData socialData, string userId)
	{
		this.conflictUserData = userDataParam;
		this.conflictType = conflictTypeParam;
		this.conflictUserId = userId;
		this.conflictSocialData = socialData;
	}

	public enum SocialConflictType
	{
		OLD_SOCIALID_VS_NEW_SOCIALID,
		NO_SOCIALID_VS_OLD_SOCIALID,
		NONE,
		FBID_CONFILICT
	}
}
