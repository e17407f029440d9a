/*
 * Facebook-backed user record: adds the Facebook id, first name, playing flags and
 * per-request-type timestamps to the UserBase score data, and exposes the inherited score members
 * through explicit IFacebookUser implementations.
 */
using System.Collections.Generic;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class FacebookUser : UserBase, IFacebookUser
    {
        public FacebookUser() : base()
        {
            // Both constructors create requestTimers, which SetRequestTimer and GetRequestTimer
            // use without a null check.
            requestTimers = new Dictionary<string, int>();
        }

        public FacebookUser(string facebookId) : base()
        {
            this.facebookId = facebookId;
            requestTimers = new Dictionary<string, int>();
        }

        public string facebookId {
            get;
            set;
        }

        public string name  {
            get;
            set;
        }

        public bool isPlayingGame  {
            get;
            set;
        }

        public bool isLocalPlayer  {
            get;
            set;
        }

        public Dictionary<string, int> requestTimers
        {
            get;
            set;
        }

        /// <summary>
        /// Key under which FacebookImageService caches the profile picture; for example, id 123
        /// gives fb123.
        /// </summary>
        public string imageId {
            get {
                return "fb" + facebookId;
            }
        }

        public void SetRequestTimer(string requestType)
        {
            // Stores the current epoch time for this request type, replacing any earlier value.
            requestTimers[requestType] = Time.EpochTime();
        }

        public int GetRequestTimer(string requestType)
        {
            int requestTimer;
            // An unknown request type leaves requestTimer at its default, so 0 is returned.
            requestTimers.TryGetValue(requestType, out requestTimer);
            return requestTimer;
        }

        int IFacebookUser.GetScore(int levelNum)
        {
            return base.GetScore(levelNum);
        }

        int IFacebookUser.GetScoreForLevel(int levelIndex)
        {
            return base.GetScoreForLevel(levelIndex);
        }

        bool IFacebookUser.HasScoreForLevel(int levelIndex)
        {
            return base.HasScoreForLevel(levelIndex);
        }

        int IFacebookUser.maxLevelIndex { get { return base.maxLevelIndex; } }
        List<int> IFacebookUser.levelScores { get { return base.levelScores; } }
    }
}
