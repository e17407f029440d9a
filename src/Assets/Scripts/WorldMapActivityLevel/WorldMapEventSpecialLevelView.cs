/*
 * Map node for a special event level. On Start it finds its parent EventWorldMapView and asks it
 * to refresh this node; on click it plays a short selection animation and reports levelId and
 * preLevelId to that view, which sets the lock sprite through SetState.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class WorldMapEventSpecialLevelView : MonoBehaviour
	{
		public int levelId = -1;
		public int preLevelId = -1;
		public UISprite isLockSprite;
		public Animation clickAnim;

		[HideInInspector]public EventWorldMapView eventWorldMapView;

		private EventSpecialLevelState mState;
		public void Start()
		{
			eventWorldMapView = GetComponentInParent<EventWorldMapView>();
			Refresh();
		}

		/// <summary>
		/// OnEnable runs before Start, so on first activation eventWorldMapView is still null and
		/// only Start's refresh takes effect; later re-enables refresh directly.
		/// </summary>
		public void OnEnable()
		{
			Refresh();
		}

		private void Refresh()
		{
			if(eventWorldMapView != null)
			{
				eventWorldMapView.OnRefreshEventSpecialLevel(this);
			}
		}

		public void SetState(EventSpecialLevelState _state)
		{
			mState = _state;
			this.isLockSprite.spriteName = mState == EventSpecialLevelState.UNOPENED ? "map_point_off" : "map_point_on";
		}

		public void OnSpecialLevelClick()
		{
			// Stopping earlier coroutines keeps a previous click from disabling the animation
			// mid-play.
			StopAllCoroutines ();
			StartCoroutine (DelayDisableClickAnimation ());
			if (eventWorldMapView != null)
			{
				eventWorldMapView.OnSpecialLevelClicked(levelId, preLevelId);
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
			ResourcesReloadManager.RemoveAllGafMovies(gameObject);
		}
	}
}
