using System;
using System.Collections.Generic;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Lambda.Data;

namespace Alsanor.Services.Identity
{
	/// <summary>Validates the player's identities: the primary provider's identity is verified by the
	/// backend integration, which answers through the callback; without one the result is
	/// NoPrimaryIdentity. The secondary providers and the data folder are taken for the backend's account
	/// linking, which the backend here (SBS.IdentityServiceIntegration) does not offer.</summary>
	public class IdentityService
	{
		private readonly IIdentityServiceIntegration _integration;
		private readonly PrimaryIdentityProvider _primary;
		private readonly Action<Either<IdentityResult, IdentityConflict>> _callback;

		public IdentityService(IIdentityServiceIntegration integration, PrimaryIdentityProvider primary,
			List<IIdentityProvider> secondary, Action<Either<IdentityResult, IdentityConflict>> callback, string dataPath)
		{
			_integration = integration;
			_primary = primary;
			_callback = callback;
		}

		public void ValidateIdentities()
		{
			_primary.Authenticate(identity => identity.From(
				found => {
					_integration.VerifyIdentity(found, Answer);
					return Unit.Default;
				},
				() => {
					Answer(IdentityResult.NoPrimaryIdentity);
					return Unit.Default;
				}));
		}

		private void Answer(IdentityResult result)
		{
			if (_callback != null)
				_callback(Either<IdentityResult, IdentityConflict>.Left(result));
		}
	}
}
