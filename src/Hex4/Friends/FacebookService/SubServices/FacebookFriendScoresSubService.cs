/*
 * Keeps friends' level progress current by asking FriendScoresService every 300 seconds for the
 * scores of each user in usersPlayingGame and applying the answers to the matching FacebookUser
 * objects. Polling starts when the basic data sub-service reports an update, not on login, so it
 * only runs once usersPlayingGame has been filled; logout stops it. onFriendScoresUpdate fires at
 * most once per answer, and only when some user's maxLevelIndex changed.
 */
using System;
using Alsanor.Services.KeyValueStore;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class FacebookFriendScoresSubService : FacebookSubService
    {
        const float PULL_FRIEND_SCORES_INTERVALL = 300f;

        readonly FriendScoresService _friendScoresService;
        float _nextPullFriendScores;
        bool _active;

        public event System.Action onFriendScoresUpdate = () => {};

        public FacebookFriendScoresSubService(FacebookService facebookService, 
            FacebookBasicDataSubService facebookBasicDataService, FriendScoresService friendScoresService)
                : base(facebookService)
        {
            _friendScoresService = friendScoresService;
            facebookBasicDataService.onBasicDataUpdate += 
                () => 
                {
                    _active = true;
                    // Every basic data refresh therefore triggers a score request on the next
                    // Update.
                    _nextPullFriendScores = 0; // don't wait with first friend sync
                };
            _facebookService.onLogout += 
                () => {
                    _active = false;
                };
        }

        public override void Update(float time)
        {
            if (_active && (time > _nextPullFriendScores))
            {
                // With no users the request is skipped, but the next check is still scheduled 300
                // seconds later.
                if (_facebookService.usersPlayingGame.Count > 0) {
                    // if there are users load them
                    Log.Info("FACEBOOK : REQUESTING FRIENDS SCORES");
                    _friendScoresService.GetScores( GetIdsOfFriendsPlayingGame(), OnGetFriendsScoresComplete );
                }
                _nextPullFriendScores = time + PULL_FRIEND_SCORES_INTERVALL;
            }
        }

        /// <summary>
        /// Includes the local player, who is the first entry of usersPlayingGame after a basic data
        /// pull.
        /// </summary>
        List<string> GetIdsOfFriendsPlayingGame() {
            var fbIds = new List<string>();
            for (int i = 0, count = _facebookService.usersPlayingGame.Count; i < count; i++)
            {
                var friend = _facebookService.usersPlayingGame[i];
                fbIds.Add(friend.facebookId);
            }
            return fbIds;
        }

        void OnGetFriendsScoresComplete( List<SbsKeyValueStoreFbData> friendScoresData )
        {
            // A null answer means no scores arrived; existing user data is left unchanged.
            if (friendScoresData == null) {
                Log.Info("FACEBOOK : No new scores from friends");
                return;
            }
            bool updated = false;
            Log.Info("FACEBOOK : Received scores for " + friendScoresData.Count + " friends");

            for (int i = 0; i < friendScoresData.Count; ++i)
            {
                var dataAndMeta = friendScoresData[i];
                FacebookUser user;
                // Entries whose fb_id is not in the users dictionary are ignored.
                if (_facebookService.users.TryGetValue( dataAndMeta.fb_id, out user ))
                {
                    var previousLevelIndex = user.maxLevelIndex;
                    // Errors are caught per entry, so one unparsable record does not stop the
                    // rest; its raw data is logged when present.
                    try {
                        user.UpdateNetwork(dataAndMeta.data.Dictionary);
                        // Only a change of maxLevelIndex counts as an update; other changes
                        // applied by UpdateNetwork do not raise the event.
                        if (user.maxLevelIndex != previousLevelIndex) {
                            updated = true;
                        }
                    } catch (Exception error) {
                        if (dataAndMeta.data != null)
                        {
                            Log.Info("FACEBOOK : FRIENDS SCORE DATA = " + dataAndMeta.data.Data);
                        }
                        Log.Warning("FACEBOOK : FAILED TO PARSE FRIENDS SCORE DATA " + error);
                    }
                }
            }

            if (updated) {
                onFriendScoresUpdate();
            }
        }
    }
}
