using System;

namespace Alsanor.Services.Identity
{
	/// <summary>The backend that verifies an identity against the player's account.</summary>
	public interface IIdentityServiceIntegration
	{
		void VerifyIdentity(Identity identity, Action<IdentityResult> done);
	}
}
