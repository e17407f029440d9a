using System;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
	/// <summary>A sign-in provider: hands the signed-in player's identity, or nothing.</summary>
	public interface IIdentityProvider
	{
		void Authenticate(Action<Maybe<Identity>> callback);
	}
}
