/*
 * Shows the per-level score ranking. Ranks are cached per level index in the user's scoreRankDic.
 * A missing level is fetched from the server (10 entries, 1-based level) and parsed into a
 * SortedDictionary keyed so that higher scores sort first. When the reply is empty or unparsable,
 * five generated NPC entries replace it. The player's own score is then merged in and the view is
 * filled and popped in, while a Facebook data update clears the whole cache and refetches.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Pitaya;
using Pitaya.Services;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class ScoreRankMediator : ManagedMediator<IScoreRankView>
	{
		/// <summary>
		/// Same object as user.scoreRankDic, so cached ranks outlive this mediator. The key is the
		/// level index; the value is the rank, keyed by 90000000000 minus ten times the score plus
		/// a tie index.
		/// </summary>
		private Dictionary<int,IDictionary<long, PlayerScore>> scoreList;

		/// <summary>
		/// Copied from scoreRankArgs on each refresh before the args are reset, then passed to
		/// OnPopIn.
		/// </summary>
		private float delayShow = 0;

		public ScoreRankMediator ()
		{
		}

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IScoreRankArgs scoreRankArgs { get; set; }

		[Inject]
		public IFacebookService facebook { get; set; }

		[Inject]
		public IPitayaService pitaya { get; set; }

		[Inject]
		public IImageCachingService imageCachingService { get; set; }

		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public ICommonConfirm commonConfirmContext {get;set;}
		
		[Inject]
		public ISettings settings { get; set; }

		protected override void WireUp ()
		{
			scoreList = user.scoreRankDic;
			view.OnDeleteDone += OnDeleteDone;
			facebook.basicDataService.onBasicDataUpdate += UpdateFBLogin;
			view.onLoginFacebook += OnLoginFacebook;
		}

		protected override void TearDown ()
		{
			view.OnDeleteDone -= OnDeleteDone;
			facebook.basicDataService.onBasicDataUpdate -= UpdateFBLogin;
			view.onLoginFacebook -= OnLoginFacebook;
		}

		protected override void OnHide ()
		{
			// The base hide is postponed until the view raises OnDeleteDone.
			view.OnDelete ();
		}

		private void OnDeleteDone ()
		{
			base.OnHide ();
		}

		private void UpdateFBLogin ()
		{
			view.ShowFBBt (facebook.state != FacebookState.LoggedIn);
			scoreList.Clear ();
			FetchScoreRank ();
		}

		override public void RefreshView ()
		{
			view.Refresh ();
			// When both the max and current level index are below 4, only the plain refresh
			// happens: no fetch and no pop-in.
			if (user.maxLevelIndex < 4 && levelList.currentLevelIndex < 4) {
				return;
			}
			view.userHead = user.head.ToString ();
			view.userName = user.userName;
			view.ShowFBBt (facebook.state != FacebookState.LoggedIn);
			delayShow = scoreRankArgs.delayShow;
			FetchScoreRank ();
			scoreRankArgs.Reset ();
		}

		private void FetchScoreRank ()
		{
			// A cached level is shown without a request. When refreshSelf is set, the player's
			// score is refreshed first.
			if (scoreList.ContainsKey ((int)levelList.currentLevelIndex)) {
				if (scoreRankArgs.refreshSelf) {
					UpdateSelfScore ((int)levelList.currentLevelIndex);
				}
				ScoreRankFetchOk ();
				return;
			} else {
				pitaya.getLevelScore (levelList.currentLevelIndex + 1, 10, FetchScoreRankCallback);
			}
		}

		/// <summary>
		/// Parallel arrays: an NPC index picks both its name key and its head number.
		/// </summary>
		string[] npcNames = new string[] {"sumikko_name_1000","sumikko_name_2000","sumikko_name_3000","sumikko_name_4000","sumikko_name_5000"};
		int[] npcHeads = new int[]{2,6,3,4,5};

		private void FetchScoreRankCallback (string json)
		{
			try {
				try {
					JSONNode root = JSON.Deserialize (json);
					var status = root.GetInt ("status", 0);
					// Any non-200 status returns without calling ScoreRankFetchOk, so nothing is
					// shown for this response.
					if (status != 200) {
						return;
					}
					SortedDictionary<long, PlayerScore> datas = new SortedDictionary<long, PlayerScore> ();
					JSONArray items = root.GetCollection ("content", null);
					PlayerScore playerScore = null;
					int retLevel = -1;
					int score = 0;
					Dictionary<int,int> scorePos = new  Dictionary<int, int>();
					foreach (JSONNode item in items) {
						score = item.GetInt ("score", 0);
						if (score == 0) {
							continue;
						}
						playerScore = new PlayerScore ();
						playerScore.fb_id = item.GetString ("fb_id", null);
						// uid stands in when fb_id is empty, and an empty avatar falls back to
						// "1". Entries with score 0 were already skipped.
						if (string.IsNullOrEmpty (playerScore.fb_id)) {
							playerScore.fb_id = item.GetString ("uid", null);
						}
						playerScore.name = item.GetString ("name", null);
						playerScore.score = score;
						playerScore.avatar = item.GetString ("avatar", null);
						if (string.IsNullOrEmpty (playerScore.avatar)) {
							playerScore.avatar = "1";
						}

						if (retLevel == -1) {
							// The level comes from the first kept item, converted back to a
							// 0-based index; with no kept items the current level is used.
							retLevel = item.GetInt ("level", 0) - 1;
						}
						// The first entry with a given score gets tie index 0, and each further
						// one gets the next integer.
						if(scorePos.ContainsKey(playerScore.score)){
							scorePos[playerScore.score]++;
						}else{
							scorePos[playerScore.score]=0;
						}
						playerScore.self = false;
						// Example: score 1500 with tie index 1 gives 90000000000 - 15001 =
						// 89999984999. Ascending keys therefore list higher scores first, and
						// later ties sort ahead of earlier ones.
						datas[90000000000L - ((playerScore.score)*10+scorePos[playerScore.score])] = playerScore;
					}
					if (retLevel == -1) {
						retLevel = (int)levelList.currentLevelIndex;
					}
					if (datas.Count == 0) {
						AddNPCScoreRank (retLevel);


					} else {
						scoreList [retLevel] = datas;
						UpdateSelfScore (retLevel);

					}
				} catch (Exception) {
					// A parse failure falls back to NPC ranks for the current level, and the view
					// is still filled below. The outer catch swallows anything thrown while
					// showing.
					AddNPCScoreRank((int)levelList.currentLevelIndex);
				}
				ScoreRankFetchOk ();
			} catch (Exception) {
			}
		}

		private void ScoreRankFetchOk ()
		{
			if (!scoreList.ContainsKey ((int)levelList.currentLevelIndex)) {
				return;
			}
			IDictionary<long, PlayerScore> rank = scoreList [(int)levelList.currentLevelIndex];
			// A key-0 entry exists only in NPC ranks, so the third argument tells the view whether
			// the ranks are generated.
			view.RefreshPlayerRank (rank, imageCachingService, rank.ContainsKey (0));
			view.OnPopIn (delayShow);
		}

		private void OnLoginFacebook ()
		{
			// Outside the white list, the player only sees an unavailable notice. Inside it, a
			// confirm appears only when logged out, and accepting starts facebook.Login.
			if(settings.IsInWhiteList())
			{
				if(facebook.state == FacebookState.LoggedOut)
				{
					commonConfirmContext.descLabel = localizationService.GetText("fb_login_notice");
					commonConfirmContext.icon="common_icon_error";
					commonConfirmContext.state = 7;
					commonConfirmContext.callback = delegate{
						facebook.Login();
					};
					managedViewEvent.Dispatch("!ShowCommonView");
				}
			}
			else
			{
				commonConfirmContext.descLabel = localizationService.GetText("common_tips_facebook_unavaliable");
				commonConfirmContext.state = 5;       
				managedViewEvent.Dispatch("!ShowCommonView");
			}

		}

		int[] GetRandomIndex(int levelNum)
		{
			// A deterministic shuffle seeded by the level, so each level always gets the same NPC
			// order. Example for levelNum 0 (tag 99): swaps at positions 3, 0, 1, 0 turn
			// {0,1,2,3,4} into {2,4,1,0,3}.
			int tag = (levelNum + 1) * 99;
			int[] ret = new int[]{0,1,2,3,4};
			int pos = 0;
			int temp = 1;
			for (int i = 4; i > 0; i--) {
				pos = tag % i;
				temp = ret [pos];
				ret [pos] = ret [i];
				ret [i]  = temp;
			}
			return ret;
		}
		int[] GetNPCScores(int levelNum)
		{
			int[] ret = new int[5];
			// Thresholds come from levelList.level. With exactly three, e.g. 1000, 2000, 3000, the
			// scores are 800, 1150, 1600, 2300, 2400; with any other count all five stay 0.
			var thresholds = levelList.level.starThresholds;
			if (thresholds.Count == 3) {
				ret [0] = (int)(thresholds [0] * 0.8f);
				ret [1] = (int)(thresholds [0] * 1.15f);
				ret [2] = (int)(thresholds [1] * 0.8f);
				ret [3] = (int)(thresholds [1] * 1.15f);
				ret [4] = (int)(thresholds [2] * 0.8f);
			}
			return ret;
		}

		private void AddNPCScoreRank(int level)
		{
			SortedDictionary<long, PlayerScore> temp = new SortedDictionary<long, PlayerScore> ();
			int[] szScore = GetNPCScores (level);
			int[] votes = GetRandomIndex(level);
			int npcIndex = 0;
			for(int i = 0; i < 5; i++){
				npcIndex = votes[i];
				PlayerScore playerScore = new PlayerScore ();
				playerScore.name = localizationService.GetText(npcNames[npcIndex]);
				// Scores stay in ascending slot order while names and heads follow the shuffled
				// index. NPC keys use tie index 0, so equal NPC scores overwrite each other.
				playerScore.score = szScore[i];
				playerScore.avatar = npcHeads[npcIndex].ToString();
				playerScore.self = false;
				temp [90000000000L - playerScore.score * 10] = playerScore;
			}
			// A null entry under key 0 marks the rank as generated; UpdateSelfScore skips null
			// values.
			temp[0] = null;
			scoreList [level] = temp;
			UpdateSelfScore(level);
		}

		private void UpdateSelfScore (int level)
		{
			if (!scoreList.ContainsKey (level)) {
				return;
			}
			IDictionary<long, PlayerScore> scores = scoreList [level];
			int retScore = user.GetScore (level);
			// A player with no stored score for the level is not added.
			if (scores == null || scores.Count == 0 || retScore == 0) {
				return;
			}
			foreach (KeyValuePair<long, PlayerScore> item in scores) {
				if (item.Value == null || !item.Value.self) {
					continue;
				}
				// An existing self entry is only raised, never lowered; a higher score moves it to
				// the key for the new score.
				if(item.Value.score >= retScore){
					return;
				}
				item.Value.score = retScore;
				scores[90000000000L - retScore * 10] = item.Value;
				scores.Remove(item);
				return;
			}

			// not found self
			PlayerScore playerScore = new PlayerScore ();
			playerScore.name = user.userName;
			playerScore.score = retScore;
			playerScore.self = true;
			if(!string.IsNullOrEmpty(facebook.facebookId)){
				playerScore.fb_id = facebook.facebookId;
			}
			// The self entry uses tie index 0, so a server entry with the same score and index 0
			// is replaced under that key.
			scores [90000000000L - playerScore.score * 10] = playerScore;

		}
	}
}
