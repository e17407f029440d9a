using System;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
	/// <summary>The provider whose identity is the player's account (the others are linked to it).</summary>
	public class PrimaryIdentityProvider : IIdentityProvider
	{
		private readonly IIdentityProvider _provider;

		public PrimaryIdentityProvider(IIdentityProvider provider)
		{
			_provider = provider;
		}

		public void Authenticate(Action<Maybe<Identity>> callback)
		{
			_provider.Authenticate(callback);
		}
	}
}
