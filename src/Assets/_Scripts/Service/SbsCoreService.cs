

/*
 * Unity component that tracks an authentication state, starting at NotAuthenticated. Reset clears
 * the request cache and stored credentials and returns the state to NotAuthenticated; Start clears
 * the cache only in safe mode.
 */
using UnityEngine;

using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class SbsCoreService : MonoBehaviour, ISbsCoreService
    {
        private const float AUTHENTICAT_RETRY_INTERVALL = 10f;
        private const float SYNC_USER_TIMEOUT = 30f;

        private float _nextAuthenticate = float.MaxValue;

        private void Awake()
        {
            state = AuthState.NotAuthenticated;
        }

        private void Start()
        {
            if (LoadingHandler.safeMode)
            {
                RequestCache.Clear();
            }
            // One second before the current time, so the first authentication time already counts
            // as reached.
            _nextAuthenticate = Time.time - 1.0f;
        }

        public void Reset()
        {
            RequestCache.Clear();
			Alsanor.Services.SBS.ClearCredentials();
            state = AuthState.NotAuthenticated;
        }

        public AuthState state { get; private set; }

        public SyncUserSignal syncUser { private get; set; }
        public FBLoginOKSignal fbLoginOKSignal { private get; set; }
    }
}
