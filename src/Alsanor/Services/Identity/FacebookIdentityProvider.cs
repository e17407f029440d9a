/*
 * Holds the id and name the game sets after its Facebook login, and Authenticate answers at once:
 * Just an identity once an id is set, and Nothing while the id is null or empty.
 */
using System;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
	/// <summary>The Facebook identity: the user the game set after its Facebook login.</summary>
	public class FacebookIdentityProvider : IIdentityProvider
	{
		public const string ProviderName = "Facebook";

		private string _id;
		private string _userName;

		public void setFacebookUser(string id, string userName, string accessToken)
		{
			_id = id;
			_userName = userName;
		}

		public void Authenticate(Action<Maybe<Identity>> callback)
		{
			callback(string.IsNullOrEmpty(_id)
				? Maybe<Identity>.Nothing()
				: Maybe<Identity>.Just(new Identity(ProviderName, _id, _userName)));
		}
	}
}
