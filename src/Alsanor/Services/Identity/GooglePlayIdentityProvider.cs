using System;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
	/// <summary>The Google Play Games identity: the player signed in to the social platform. Silent: ask
	/// without showing the sign-in dialog.</summary>
	public class GooglePlayIdentityProvider : IIdentityProvider
	{
		public const string ProviderName = "GooglePlay";

		public bool Silent { get; set; }

		public void Authenticate(Action<Maybe<Identity>> callback)
		{
			var user = UnityEngine.Social.localUser;
			var id = user != null ? user.id : null;
			callback(string.IsNullOrEmpty(id)
				? Maybe<Identity>.Nothing()
				: Maybe<Identity>.Just(new Identity(ProviderName, id, null)));
		}
	}
}
