/*
 * Chooses which Facebook friends may receive a request of a given type, and sends it. Friends
 * become eligible once their last request of that type is older than the block duration. Eligible
 * users already playing the game are interleaved into the list of non-playing friends, and the
 * result is capped at 100. SendRequests stamps the per-user request timer, queues the request with
 * FacebookRequestSubService, flushes it at once and saves persistent data.
 */
using System.Collections.Generic;
using System.Linq;


namespace Alsanor.Hex4
{
	public class FacebookMFSSubService : FacebookSubService
	{
		const int AMOUNT_USER_PLAYING_GAME = 5;
		const int AMOUNT_OTHER_USERS = 25;
		const int AMOUNT_USERS_TOTAL = 100;
		const int REQUEST_TIMER_ASK_FOR_LIVES = 21600; //6h

		readonly FacebookRequestSubService _requestService;

		public FacebookMFSSubService (FacebookService facebookService, FacebookRequestSubService requestService) : base(facebookService)
		{
			_requestService = requestService;
		}

		public override void Update (float currentTime)
		{
		}

		public IList<FacebookUser> GetUserList (string requestType, int requestBlockDuration, bool includeUsersPlayingGame = true)
		{			
			int timeNow = Alsanor.ThreadSafe.Time.EpochTime(); 

			var users = new List<FacebookUser> (_facebookService.friendsNotPlaying);
			users = users.FindAll (delegate(FacebookUser user) {
					 // A user is kept only when timer plus block is strictly before now: with
					 // timer 1000 and block 21600, now 22600 is excluded and now 22601 is kept.
					 return (user.GetRequestTimer(requestType) + requestBlockDuration) < timeNow;
			}); 
				

			

			if (includeUsersPlayingGame) {
				var usersPlayingGame = new List<FacebookUser> (_facebookService.usersPlayingGame);
				// The local player is removed both by reference here and by the isLocalPlayer test
				// below.
				usersPlayingGame.Remove (_facebookService.myself);
				usersPlayingGame = usersPlayingGame.FindAll (delegate(FacebookUser user) {
					return (user.GetRequestTimer(requestType) + requestBlockDuration) < timeNow && !user.isLocalPlayer;
				});
				int counter = 0;				
				while (usersPlayingGame.Count > 0) {					
					// Playing users go in blocks of up to five at index counter, then counter
					// jumps 30 positions, clamped to the last index; with 40 other friends and 7
					// players, five land at 0..4 and two at 30.
					var amountToAdd = AMOUNT_USER_PLAYING_GAME >= usersPlayingGame.Count ? usersPlayingGame.Count : AMOUNT_USER_PLAYING_GAME;
					users.InsertRange (counter, usersPlayingGame.GetRange (0, amountToAdd));
					counter += AMOUNT_OTHER_USERS + AMOUNT_USER_PLAYING_GAME;
					counter = counter >= users.Count ? users.Count - 1 : counter;
					usersPlayingGame.RemoveRange (0, amountToAdd);
				}
			} 

			// Truncation happens after interleaving, so playing users placed past position 100 are
			// cut.
			if (users.Count >= AMOUNT_USERS_TOTAL) {
				users = users.GetRange (0, AMOUNT_USERS_TOTAL);
			}

			Log.Info ("MFS : FOUND " + users.Count + " AVAILABLE USER FOR REQUEST TYPE " + requestType);
			return users;
		}

		public void SendRequests (string requestType, List<string> ids, string title, string message, Dictionary<string,object> parameter = null)
		{
			Log.Info ("MFS : SENDING " + ids.Count + " REQUESTS FOR REQUEST TYPE " + requestType);
			//set next possible request for this user
			foreach (string s in ids) {
				// Ids unknown to the users dictionary are still sent but get no timer.
				if (_facebookService.users.ContainsKey (s)) {
					_facebookService.users [s].SetRequestTimer (requestType);
				}
			}
			IDictionary<string,object> data = new Dictionary<string,object> ();
			// Set before the parameters are copied, so a parameter named "type" overrides it.
			data ["type"] = requestType;

			if (parameter != null) {
				foreach (var p in parameter) {
					data [p.Key] = p.Value;
				}
			}
			_requestService.EnqueueAppRequest (requestType, ids.ToArray (), title, message, data);				

			// Flush sends every cached request, not only the one just enqueued.
			_requestService.Flush ();	

			_facebookService.SavePersistentData ();
		}
	}
}
