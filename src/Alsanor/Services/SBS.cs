using System;
using System.IO;
using Promises;
using Alsanor.Services.Identity;

namespace Alsanor.Services
{
	/// <summary>The client of the SBS backend (accounts, identities, request cache). There is no SBS server
	/// here: nobody signs up, so there are no credentials and no cached requests to send; identities stay
	/// unverified.</summary>
	public static class SBS
	{
		private static string _sbsId;
		private static readonly IIdentityServiceIntegration _identityIntegration = new SbsIdentityServiceIntegration();

		public static void Init(string sbsId, string buildVersion)
		{
			_sbsId = sbsId;
		}

		public static IIdentityServiceIntegration IdentityServiceIntegration
		{
			get { return _identityIntegration; }
		}

		// requests kept to be sent again when the server answers
		public static void ClearRequestCache()
		{
			var path = Path.Combine(DataPath, "requests");
			if (Directory.Exists(path))
				Directory.Delete(path, true);
		}

		// the account's stored sign-in
		public static void ClearCredentials()
		{
			var path = Path.Combine(DataPath, "credentials");
			if (File.Exists(path))
				File.Delete(path);
		}

		private static string DataPath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "sbs"); }
		}

		public static class Authentication
		{
			// not signed up: the context has no user
			public static UserContext GetUserContext()
			{
				return new UserContext();
			}
		}

		public static class KeyValueStore
		{
			// reads the value stored under key in the bucket; there is no server to read from: the promise fails
			public static Promise<global::Alsanor.Services.KeyValueStore.KeyValueStoreReadResult> ReadFromBucketAsync(string bucket, string key, int timeoutSeconds)
			{
				var deferred = new Deferred<global::Alsanor.Services.KeyValueStore.KeyValueStoreReadResult>();
				deferred.Reject(new Exception("SBS " + _sbsId + ": no server to read " + bucket + "/" + key + " from"));
				return deferred.promise;
			}
		}

		private class SbsIdentityServiceIntegration : IIdentityServiceIntegration
		{
			public void VerifyIdentity(Identity.Identity identity, System.Action<IdentityResult> done)
			{
				UnityEngine.Debug.Log("SBS " + _sbsId + ": no server to verify the " + identity.provider + " identity " + identity.id);
				done(IdentityResult.IdentityUnverified);
			}
		}
	}
}
