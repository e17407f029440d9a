/*
 * Shows a leaderboard of up to five players at a time, taken from a dictionary, and slides the
 * panel vertically in and out. RefreshPlayerRank stores the data and shows the first page, and
 * LastGroup switches to the page that starts at the sixth entry. Rows come from the "UIPrefab"
 * pool and go back to it each time a page is redrawn and on Close. The field currPos holds the
 * panel's vertical offset and is shared by the coroutines: Refresh parks it at -400, PopIn raises
 * it to 0, and PopOut lowers it before Close raises OnDeleteDone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Alsanor.Hex4 {
	public class ScoreRankView : WireableView, IScoreRankView {

		[HideInInspector]
		public float delayShow = 0;

		public ScoreRankPlayer playerPrefab;
		public UIGrid grid;

		public GameObject arrowLeft;
		public GameObject arrowRight;
		public GameObject fbBt;

		private IDictionary<long, PlayerScore> playerDic;

		public event Action onLoginFacebook;
		public event Action OnDeleteDone;
	
		private int moveStep = 30;
		private Transform _trans;
		private int currPos = 0;

		public string userHead { get; set; }
		public string userName { get; set; }
		
		private IImageCachingService imageCaching; //For Player Header

		private bool isNPCScore = false;

		private Transform trans {
			get {
				if (_trans == null) {
					_trans = transform;
				}
				return _trans;
			}
		}

		public override void Refresh () {
			// -400 parks the panel below view; any value at or below -200 counts as hidden to
			// OnPopIn and OnDelete.
			currPos = -1 * 40 * 10;
			StopAllCoroutines();
			trans.localPosition = new Vector3(0,currPos); 
		}

		public void OnDelete(){
			// Above -200 the panel counts as shown, so it slides out before closing; when hidden
			// or inactive its rows are despawned at once.
			if (gameObject.activeInHierarchy && currPos > -200) {
				StopAllCoroutines ();
				StartCoroutine (PopOut ());
			} else {
				Close ();
			}
		}
		
		public void OnPopIn( float delay = 0)
		{
			// Returns when the panel is already shown or rising (above -200), so a second call
			// does not restart the slide.
			if (this == null || !gameObject.activeInHierarchy || currPos > -200) return;
			StopAllCoroutines();
			StartCoroutine(PopIn(delay));
		}
		
		private void Close() {
			var playerArr = grid.GetComponentsInChildren<ScoreRankPlayer>();
			for (var i = 0; playerArr != null && i < playerArr.Length; i++) {
				playerArr[i].transform.parent = null;
				PathologicalGames.PoolManager.Pools["UIPrefab"].Despawn(playerArr[i].transform);
			}
			OnDeleteDone();
		}


		


		//弹进来
		private System.Collections.IEnumerator PopIn(float delay)
		{			
			if (delay > 0.01f) {
				yield return new WaitForSeconds (delay);
			}
			// Starts at -360 and rises 30 per frame, so it takes 12 frames to reach 0; Math.Min
			// stops it at exactly 0.
			currPos = -9 * 40;
			while (currPos < 0)
			{
				currPos = Math.Min (0, currPos + moveStep);
				trans.localPosition = new Vector3(0,currPos); 
				yield return new WaitForEndOfFrame();
			}			
			yield break;
		}
		
		
		//弹出去
		private System.Collections.IEnumerator PopOut()
		{			
			currPos = 0;
			while (currPos > -9*40)
			{
				// Each step is (int)(30 * 1.2) = 36, so from 0 the loop ends after 10 frames at
				// -360 and then despawns the rows.
				currPos -= (int)(moveStep * 1.2f);
				trans.localPosition = new Vector3(0,currPos); 
				yield return new WaitForEndOfFrame();
			}
			Close();			
			yield break;
		}

		public void RefreshPlayerRank( IDictionary<long,PlayerScore> players, IImageCachingService _imageCaching, bool _isNPCScore){
			imageCaching = _imageCaching;
			playerDic = players;
			isNPCScore = _isNPCScore;
			FirstGroup();
		}

		public void LastGroup() {
			// Count includes entries with null values, which ShowPlayers skips.
			if (playerDic == null || playerDic.Count<6) {
				return;
			}
			ShowPlayers (6);
			arrowLeft.SetActive (true);
			arrowRight.SetActive (false);
		}

		public void FirstGroup() {
			if (this == null) {
				return;
			}
			ShowPlayers (1);
			arrowLeft.SetActive (false);
			// The right arrow appears only when there are more than five entries and the scores
			// are not NPC scores.
			arrowRight.SetActive (playerDic!=null && !isNPCScore && playerDic.Count > 5);
		}

		public void ShowFBBt(bool show){
			if (fbBt != null) {
				fbBt.SetActive(show);
			}
		}

		public void OnLoginFacebook() {
			if (onLoginFacebook != null) {
				onLoginFacebook();
			}
		}

		/// <summary>
		/// Despawns the old rows, then numbers non-null entries in enumeration order as ranks and
		/// shows ranks start to start+4. With start 6 that is ranks 6 to 10. The rank is written
		/// into the shared PlayerScore object.
		/// </summary>
		private void ShowPlayers(int start) {
			if (grid == null) {
				return;
			}

			var oldPlayers = grid.GetComponentsInChildren<ScoreRankPlayer>();
			for (var i = 0; oldPlayers != null && i < oldPlayers.Length; i++) {
				oldPlayers[i].transform.parent = null;
				PathologicalGames.PoolManager.Pools["UIPrefab"].Despawn(oldPlayers[i].transform);
			}
			
			if (playerDic == null) {
				return;
			}

			int j = 0;
			foreach (var data in playerDic) {
				if (data.Value == null) {
					continue;
				}
				j++;

				if(j< start) continue;

				if (j >= start + 5 || j > playerDic.Count) {
					break;
				}
				
				PlayerScore info = data.Value;
				info.rank = j;
				AddPlayer(info);
			}

			// Asks the NGUI grid to lay out the new children again.
			grid.repositionNow = true;
			NGUITools.MarkParentAsChanged(grid.gameObject);
		}

		private void AddPlayer(PlayerScore player) {
			Transform child = PathologicalGames.PoolManager.Pools["UIPrefab"].Spawn(playerPrefab.name, grid.transform);
			child.transform.localScale = Vector3.one;
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			ScoreRankPlayer script = child.GetComponent<ScoreRankPlayer>();
			child.name = player.rank.ToString("D2");//rank is padded to two digits so the grid sorts by name
			script.nameLabel.text = player.self?userName:player.name;
			// Zero or negative scores show "0", because "#,###" would format 0 as an empty string;
			// 12345 becomes "12,345".
			script.scoreLabel.text = (player.score <= 0 ) ?"0" : player.score.ToString("#,###");
			script.SetHead(player.self?userHead:player.avatar);
			script.SetRank(player.rank);
			script.selfLabel.SetActive( player.self );
			child.gameObject.SetActive (true);
		}
	}
}
