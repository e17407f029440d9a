/*
 * Map node for a group of serial levels. It asks the parent EventWorldMapView to refresh it on
 * Start and on re-enable, and on click reports its level list and preLeveID. State 0 shows the
 * closed object with a countdown to local midnight, updated each second; any other state shows the
 * open object with progress dots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class WorldMapSerialLevelView : MonoBehaviour
	{
		public int preLeveID = 0;
		public List<int> serialLevels;
		public GameObject openObj;
		public GameObject closeObj;
		public UILabel remainTime;
		public Animation clickAnim;

		public List<GameObject> levelObj = new List<GameObject> ();
		[HideInInspector]public EventWorldMapView eventWorldMapView;

		private int levelState;
		private int levelIndex = 0;
		public void Start()
		{
			eventWorldMapView = GetComponentInParent<EventWorldMapView>();
			Refresh();
		}

		public void OnEnable()
		{
			Refresh();
		}

		private void Refresh()
		{
			if(eventWorldMapView != null)
			{
				eventWorldMapView.OnRefreshSerialLevel(this);
			}
		}

		public void SetState(int levelState, int levelIndex)
		{
			this.levelState = levelState;
			if (levelState == 0) {
				this.levelIndex = 0;
				openObj.SetActive (false);
				closeObj.SetActive (true);
				// Cancelling first keeps repeated SetState(0) calls from stacking several
				// repeating timers.
				this.CancelInvoke ("SetRemainTime");
				this.InvokeRepeating ("SetRemainTime", 0f, 1f);
			} else {
				this.levelIndex = levelIndex;
				SetOpenState ();
			
			}
		}

		void SetOpenState()
		{
			openObj.SetActive (true);
			closeObj.SetActive (false);
			for (int i = 0; i < levelObj.Count; i++) {
				// Dots before levelIndex show on, the rest blue: with levelIndex 2 and four dots,
				// dots 0 and 1 are on and dots 2 and 3 blue.
				levelObj[i].GetComponent<UISprite>().spriteName = this.levelIndex <= i? "map_point_blue" : "map_point_on";
			}
		}

		private void SetRemainTime()
		{
			DateTime endTime = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			endTime = endTime.AddDays (1f);
			// Seconds left until the next local midnight, shown as hours and minutes: 5000 seconds
			// gives 01:23.
			TimeSpan tsNow = endTime - DateTime.Now;
			long deltaTime = (long)tsNow.TotalSeconds;
			long hours = deltaTime / 3600;
			long leftMinutes = (deltaTime % 3600) / 60;
			long leftSeconds = deltaTime % 60;
			this.remainTime.text = string.Format("{0:D2}:{1:D2}", hours, leftMinutes);
			// In the last second the countdown stops and SetOpenState runs after the remaining
			// seconds; levelIndex is 0 then, so every dot shows blue.
			if (deltaTime <= 1f) {
				this.CancelInvoke ("SetRemainTime");
				this.Invoke ("SetOpenState", deltaTime);

			}
		}

		public void OnSerialLevelClick()
		{
			StopAllCoroutines ();
			StartCoroutine (DelayDisableClickAnimation ());
			if (eventWorldMapView != null)
			{
				eventWorldMapView.OnSerialLevelClicked(serialLevels, preLeveID);
			}
		}

		private System.Collections.IEnumerator DelayDisableClickAnimation()
		{
			clickAnim.enabled = true;
			yield return new WaitForEndOfFrame ();
			clickAnim.Play ("node_selectedAnimation");
			yield return new WaitForSeconds (0.8f);
			clickAnim.enabled = false;
		}

		private void OnDestroy()
		{
			this.CancelInvoke ("SetRemainTime");
			ResourcesReloadManager.RemoveAllGafMovies(gameObject);
		}
	}
}
