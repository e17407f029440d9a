namespace Alsanor.Hex4
{
	// How a level's companion starts charged (settings' "prechargeFeature", read by name).
	public enum PrechargeFeatureStatusId
	{
		Disabled,
		PrefilledWithAFriend,
	}
}
