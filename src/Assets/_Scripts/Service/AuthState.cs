namespace Alsanor.Hex4
{
	/// <summary>Whether the SBS core service has signed the player in to the SBS backend.</summary>
	public enum AuthState
	{
		NotAuthenticated,
		Authenticated
	}
}
