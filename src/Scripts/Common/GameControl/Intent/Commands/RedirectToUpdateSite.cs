/*
 * Opens an update page in the system browser: the Play Store URL in production builds, and the
 * Hockey Android URL from the settings in every other build environment.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class RedirectToUpdateSiteSignal : strange.extensions.signal.impl.Signal
    {}
    
    public class RedirectToUpdateSite : Command
    {
        [Inject]
        public ISettings settings { get; set; }

        public override void Execute()
        {
            string appStoreUrl = string.Empty;
            if (BuildEnvironmentConfig.current.buildEnvironment == BuildEnvironmentTypeId.Production)
            {
                appStoreUrl = settings.urlPlayStore;
            }
            else
            {
                appStoreUrl = settings.urlHockeyAndroid;
            }
        
            // An empty setting opens nothing, so leaving a URL unset turns the redirect off for
            // that environment.
            if (appStoreUrl != string.Empty)
                Application.OpenURL(appStoreUrl);
        }
    }


}
