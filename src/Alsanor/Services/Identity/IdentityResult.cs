namespace Alsanor.Services.Identity
{
	/// <summary>How validating the player's identities ended.</summary>
	public enum IdentityResult
	{
		NoPrimaryIdentity,
		IdentityUnverified,
		IdentityVerified,
		IdentityVerifiedFirstTime,
		IdentityChanged,
		IdentityChangedToNew,
		IdentityChangedFromNone
	}
}
