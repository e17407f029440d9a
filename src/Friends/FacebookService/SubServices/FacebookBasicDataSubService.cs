/*
 * Periodically pulls the signed-in player's Facebook profile and friend list into the shared
 * FacebookService state. Login arms a pull for the next Update and logout stops it. Update sends
 * at most one Graph request per interval, and GetBasicDataCallback rebuilds usersPlayingGame from
 * the answer, registers each returned friend in the users dictionary and raises onBasicDataUpdate.
 * A failed request schedules a retry sooner than the normal interval. Friend entries in users are
 * kept across pulls and updated in place, but the local player's object is replaced on every
 * successful pull.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class FacebookBasicDataSubService : FacebookSubService
    {
        /// <summary>
        /// Ten hours in seconds: 60 * 60 * 10 = 36000.
        /// </summary>
        const float PULL_BASIC_DATA_INTERVALL = 60f * 60 * 10f;
        /// <summary>
        /// Limits how many entries usersPlayingGame may reach; the local player counts toward it,
        /// see the check in GetBasicDataCallback.
        /// </summary>
        const int FRIENDS_CAP = 40;

        bool _active;
        /// <summary>
        /// Time, on the same clock as Update's currentTime, after which the next pull is sent; 0
        /// means on the first Update with a positive time.
        /// </summary>
        float _nextPullBasicData;

        /// <summary>
        /// Raised after a successful pull has rebuilt usersPlayingGame; the empty default handler
        /// lets it be invoked without a null check.
        /// </summary>
        public event System.Action onBasicDataUpdate = () => {};

        public FacebookBasicDataSubService(FacebookService facebookService)
            : base(facebookService)
        {
            _facebookService.onLogin += 
                () => 
                {
                    _active = true;
                    _nextPullBasicData = 0; // don't wait with first friend sync
                };
            _facebookService.onLogout += 
                () => 
                {
                    _active = false;
                };
        }

        public override void Update(float currentTime)
        {
            if (_active && (currentTime > _nextPullBasicData))
            {
                // Unity doc:
                // "...the only API that makes use of a user access token... This request will return an empty data object if none of those friends have installed and authorized the app requesting the list..."
                FB.API("/me?fields=id,first_name,devices,friends.fields(first_name,id,devices)", HttpMethod.GET, GetBasicDataCallback);
                // Not-playing friend data is reset as soon as the request is sent, before any
                // answer arrives.
                _facebookService.friendsNotPlaying.Clear();
                _facebookService.invitableFriendsAmount = 0;
                // The next pull is scheduled right away, so Update sends no second request while
                // this one is pending; the error path in the callback rewinds this value.
                _nextPullBasicData = currentTime + PULL_BASIC_DATA_INTERVALL;
            }
        }

        void GetBasicDataCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
                Log.Warning("Failed to retrieve basic Facebook data");
                // Undoes the interval added in Update and waits 600 seconds instead: a request
                // sent at t=100 had set 36100, which becomes 36100 - 36000 + 600 = 700.
                _nextPullBasicData = _nextPullBasicData - PULL_BASIC_DATA_INTERVALL + 600; // try again during 10 minutes
            } else {
                int originalUsersPlayingGameAmout = _facebookService.usersPlayingGame.Count;
                // The list is emptied before the answer is checked for friends, so a response
                // without a friends or data entry leaves it empty and raises no event.
                _facebookService.usersPlayingGame.Clear();
                IDictionary<string, object> resultDictionary = result.ResultDictionary;
                object friendsDictionaryAsObject;
                if (resultDictionary.TryGetValue("friends", out friendsDictionaryAsObject)) {
                    object friendsArrayAsObject;
                    object facebookIdAsObject;
                    object nameAsObject;
                    IDictionary<string, object> friendsDictionary = (IDictionary<string, object>)friendsDictionaryAsObject;
                    if (friendsDictionary.TryGetValue("data", out friendsArrayAsObject)) {
                        IList<object> friendsArray = (IList<object>)friendsArrayAsObject;
                        // Counts every friend in the response, including those later left out by
                        // the cap or skipped for missing fields.
                        _facebookService.friendsPlayingAmount = friendsArray.Count;
                        // A new FacebookUser for the local player is created on each successful
                        // pull and overwrites its entry in users, so earlier references to myself
                        // keep the old object.
                        _facebookService.myself = new FacebookUser(FacebookService.GetUserID());
                        _facebookService.myself.isPlayingGame = true;
                        _facebookService.myself.isLocalPlayer = true;
                        _facebookService.users[FacebookService.GetUserID()] = _facebookService.myself;
                        if (resultDictionary.TryGetValue("first_name", out nameAsObject)) {
                            _facebookService.myself.name = (string)nameAsObject;
                        }
                        // The local player is always the first entry of usersPlayingGame.
                        _facebookService.usersPlayingGame.Add(_facebookService.myself);

                        for (int i = 0; i < friendsArray.Count; i++) {
                            IDictionary<string, object> userData = (IDictionary<string, object>)friendsArray[i];

                            // Friends missing an id or first_name are skipped entirely; the casts
                            // below throw if the values are not strings.
                            if (userData.TryGetValue("id", out facebookIdAsObject) && userData.TryGetValue("first_name", out nameAsObject)) {
                                string facebookId = (string)facebookIdAsObject;
                                FacebookUser fbUser;
                                // Known friends are reused, so data stored on them elsewhere, such
                                // as the scores applied by FacebookFriendScoresSubService,
                                // survives the refresh.
                                if (!_facebookService.users.TryGetValue(facebookId, out fbUser)) {
                                    fbUser = new FacebookUser(facebookId);
                                    _facebookService.users[facebookId] = fbUser;
                                }

                                fbUser.name = (string)nameAsObject;
                                fbUser.isPlayingGame = true;

                                // The list already holds myself, so Count <= 40 admits friends
                                // until it holds 41 entries: the local player plus 40 friends.
                                // Friends past the cap are still registered in users and marked as
                                // playing; the myself check stops the local player appearing
                                // twice.
                                if (_facebookService.usersPlayingGame.Count <= FRIENDS_CAP && fbUser != _facebookService.myself) { // don't include self
                                    _facebookService.usersPlayingGame.Add(fbUser);
                                }
                            }
                        }
                        Log.Info("FACEBOOK : FRIENDS PLAYING GAME = " + _facebookService.usersPlayingGame.Count + " (BEFORE: " + originalUsersPlayingGameAmout +")");
                        onBasicDataUpdate();
                    }
                }
            }
        }

        void GetInviteableFriendsCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
                Log.Info("Failed to retrieve invitable friends Facebook data");
                _nextPullBasicData = _nextPullBasicData - PULL_BASIC_DATA_INTERVALL + 600; // try again during 10 minutes
            } else {
                _facebookService.friendsNotPlaying.Clear();

                object facebookIdAsObject;
                object nameAsObject;
                IList<object> friendsArray = (IList<object>)Json.Deserialize(result.RawResult);
                int originalInvitableFriendsAmount = _facebookService.invitableFriendsAmount;
                _facebookService.invitableFriendsAmount = friendsArray.Count;
                Log.Info("FACEBOOK : INVITABLE FRIENDS = " + _facebookService.invitableFriendsAmount + " (BEFORE: " + originalInvitableFriendsAmount +")");
                for (int i = 0; i < friendsArray.Count; i++) {
                    IDictionary<string, object> userData = (IDictionary<string, object>)friendsArray[i];
                    if (userData.TryGetValue("id", out facebookIdAsObject) && userData.TryGetValue("first_name", out nameAsObject)) {
                        string facebookId = (string)facebookIdAsObject;
                        FacebookUser fbUser;
                        if (!_facebookService.users.TryGetValue(facebookId, out fbUser)) {
                            fbUser = new FacebookUser(facebookId);
                            _facebookService.users[facebookId] = fbUser;
                        }

                        fbUser.name = (string)nameAsObject;
                        fbUser.isPlayingGame = false;

                        _facebookService.friendsNotPlaying.Add(fbUser);
                    }
                }
                onBasicDataUpdate();
            }
        }
    }
}
