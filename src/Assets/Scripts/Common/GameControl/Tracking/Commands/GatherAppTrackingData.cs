/*
 * Copies the user's current lives, currencies, points and max level into the shared
 * AppTrackingData object, together with the config version. It also derives the max level's name
 * and a reason taken from the UI screen history. The object is only filled in and not sent;
 * whoever injected it reads the values afterwards.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class GatherAppTrackingData : Command
    {
        [Inject]
        public AppTrackingData appTracking { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IGeneral general { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        public override void Execute()
        {
            appTracking.configVersion = general.configVersion;
            appTracking.lives = user.lives;
            appTracking.currency = user.currency;
            appTracking.softCurrency = user.coin;
            appTracking.maxLevel = user.maxLevelIndex;
            appTracking.gacha_ticket = user.gachaData.gachaTicket;
            appTracking.fp = user.friendPoint;

            // maxLevel is treated as one-based: 3 gives levels[2]. A value of 0, or one past the
            // end of the list, gives an empty name instead of an out-of-range index.
            if(appTracking.maxLevel > 0 && appTracking.maxLevel - 1 < levelList.levels.Count)
            {
                appTracking.maxLevelName = levelList.levels[appTracking.maxLevel - 1].name;
            }
            else
            {
                appTracking.maxLevelName = string.Empty;
            }

            appTracking.reason = GetReason();
        }

        /// <summary>
        /// Scans the screen history from the last entry to the first, and the first screen whose
        /// lowercased name contains one of three markers decides the reason. For example,
        /// [WorldMap, ExtraMoves] gives out_of_moves. An empty or null history, or no match,
        /// returns an empty string.
        /// </summary>
        string GetReason()
        {
            string reason = string.Empty;
            if (uiFlow.screenStackHistory != null && uiFlow.screenStackHistory.Count > 0)
            {
                List<string> screenStack = uiFlow.screenStackHistory;

                for (int i = screenStack.Count - 1; i >= 0; i--)
                {
                    string screen = screenStack[i];
                    if (screen.ToLower().Contains("worldmap"))
                    {
                        reason = "World";
                    }
                    else if (screen.ToLower().Contains("extramoves"))
                    {
                        reason = "out_of_moves";
                    }
                    else if (screen.ToLower().Contains("addlives"))
                    {
                        reason = "out_of_life";
                    }

                    if (reason != string.Empty)
                    {
                        break;
                    }
                }
            }

            return reason;
        }

    }
    
}
