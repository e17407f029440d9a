/*
 * Shows a horizontal scroll list of theme items and lets the player jump to a theme's start level.
 * AddThemeItem fills the list, CenterSelect scrolls the selected item into view a few frames
 * later, and Recenter snaps to the nearest item after each drag. Both clamp the centred index at
 * least SHOW_COUNT/2 away from either end and update the previous and next buttons to match.
 * OnJumTo selects the chosen item and raises onJumpTo; OnClose unsubscribes, destroys the items
 * and raises onCancel.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4 {

	public class ThemeJumpView : WireableView, IThemeJumpView {
		public UIScrollView themeScrollView;
		public UIGrid grid;
		public GameObject themeItemPrefab;
		public GameObject preBtn;
		public GameObject nextBtn;
		int SHOW_COUNT = 3;

		public event System.Action onCancel = delegate { };
		public event System.Action<int> onJumpTo = delegate { };

		/// <summary>
		/// Hooks the end of a drag to Recenter; OnClose removes the handler.
		/// </summary>
		public override void Refresh() {
			themeScrollView.onDragFinished += OnDragFinished;
		}

		public override void Remove() {
			base.Remove();
		}

		public void OnDragFinished() {
			Recenter();
		}

		/// <summary>
		/// Each item becomes a child of the scroll view and is named after its level, which OnJumTo
		/// later compares. Its position is offset by level units along x.
		/// </summary>
		public void AddThemeItem(string themeName,string textureName,int currentstar,int totalstar,int level, bool isSelected)
		{
			GameObject go = NGUITools.AddChild(themeScrollView.gameObject,themeItemPrefab);
			go.name = level.ToString();
			ThemeItem temp = go.GetComponent<ThemeItem>();
			temp.SetData(themeName,textureName,currentstar,totalstar,level);
			temp.SetState(isSelected);
			go.transform.localPosition += new Vector3(level,0,0);
		}

		public void CenterSelect()
		{
			StartCoroutine(DelayCenterSelect());
		}

		/// <summary>
		/// Finds the active grid child nearest the panel centre by squared distance, then clamps
		/// its index into [SHOW_COUNT/2, count-1-SHOW_COUNT/2]. E.g. with 5 items and SHOW_COUNT 3
		/// the range is 1..3, so a nearest index of 4 centres item 3. The outer Min keeps the index
		/// valid when that band is empty: with one item, Clamp(0,1,-1) returns 1 and Min brings it
		/// back to 0.
		/// </summary>
		void Recenter()
		{
			if (themeScrollView != null && themeScrollView.panel != null)
			{
				Vector3[] corners = themeScrollView.panel.worldCorners;
				Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

				Vector3 pc = panelCenter;

				float min = float.MaxValue;
				Transform closest = null;
				int closestIndex = 0;
				int activeCount = 0;
				// Determine the item closest to the center

				var sortedItems = grid.GetChildList();
				for (int i = 0, imax = sortedItems.Count; i < imax; ++i)
				{
					Transform t = sortedItems[i];
					if (!t.gameObject.activeInHierarchy) continue;

					float sqrDist = Vector3.SqrMagnitude(t.position - pc);

					if (sqrDist < min)
					{
						min = sqrDist;
						closest = t;
						closestIndex = i;
					}
					activeCount++;
				}
				if (sortedItems.Count == 0) return;
				closestIndex = Mathf.Min(Mathf.Clamp(closestIndex, SHOW_COUNT/2, sortedItems.Count - 1 - SHOW_COUNT / 2), sortedItems.Count - 1);
				var closeObj = sortedItems[closestIndex];
				CenterOn(closeObj, panelCenter);
				CheckBtnActvie(closestIndex);
			}
		}

		/// <summary>
		/// Converts the target and the panel centre to panel-local space and springs the panel by
		/// their difference at strength 20, zeroing any axis the scroll view cannot move along.
		/// </summary>
		void CenterOn(Transform target, Vector3 panelCenter)
		{
			if (target != null && themeScrollView != null && themeScrollView.panel != null)
			{
				Transform panelTrans = themeScrollView.panel.cachedTransform;
				Vector3 myCenter = panelTrans.InverseTransformPoint(target.position);
				Vector3 delta = myCenter - panelTrans.InverseTransformPoint(panelCenter);

				if (!themeScrollView.canMoveHorizontally) delta.x = 0f;
				if (!themeScrollView.canMoveVertically) delta.y = 0f;
				delta.z = 0f;

				SpringPanel.Begin(themeScrollView.panel.cachedGameObject,
					panelTrans.localPosition - delta, 20f);
			}
		}
		/// <summary>
		/// Waits three frames before reading positions. Only with more than SHOW_COUNT items does
		/// it centre the first selected item, using the same index clamp as Recenter. Otherwise
		/// nothing scrolls and the buttons are left unchanged.
		/// </summary>
		IEnumerator DelayCenterSelect()
		{
			yield return null;
			yield return null;
			yield return null;
			var trans = themeScrollView.transform;
			if (trans.childCount <= SHOW_COUNT)
			{
			}
			else
			{
				for (int i = 0; i < trans.childCount; i++)
				{
					var item = trans.GetChild(i).GetComponent<ThemeItem>();
					if(item.GetState())
					{
						//超出中心就归到中心
						var tmpChildIndex = Mathf.Clamp(i, SHOW_COUNT/2, trans.childCount - 1 - SHOW_COUNT / 2);

						Vector3[] corners = themeScrollView.panel.worldCorners;
						Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
						CenterOn(trans.GetChild(tmpChildIndex), panelCenter);
						CheckBtnActvie(tmpChildIndex);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Shows the previous button when the index is past the first allowed centre and the next
		/// button when it is before the last. E.g. with 5 children, index 1 hides previous and
		/// shows next, and index 3 does the reverse.
		/// </summary>
		void CheckBtnActvie(int curIndex)
		{
			if(curIndex >  SHOW_COUNT /2)
			{
				preBtn.SetActive(true);
			}
			else
			{
				preBtn.SetActive(false);
			}
			
			if(curIndex < grid.transform.childCount - 1 - SHOW_COUNT /2)
			{
				nextBtn.SetActive(true);
			}
			else
			{
				nextBtn.SetActive(false);
			}
		}

		public void OnClose() {
			themeScrollView.onDragFinished -= OnDragFinished;
			// Destroying the children empties the list, so AddThemeItem must run again before the
			// view is reused.
			NGUITools.DestroyChildren(themeScrollView.transform);
			onCancel();
		}

		/// <summary>
		/// Clicking the already selected item does nothing. Otherwise the child whose name matches
		/// is selected and every other child is cleared, leaving one selection, and its start level
		/// is raised.
		/// </summary>
		public void OnJumTo(ThemeItem themeItem)
		{
			if(themeItem.GetState()) return;
			var trans = themeScrollView.transform;
			for (int i = 0; i < trans.childCount; i++)
			{
				var tmp = trans.GetChild(i).gameObject;
				if(tmp.name == themeItem.name)
				{
					themeItem.SetState(true);
				}
				else
				{
					trans.GetChild(i).GetComponent<ThemeItem>().SetState(false);
				}
			}

			onJumpTo(themeItem.startLevel);
		}

		public void OnEsc() {
			OnClose();
		}
	}
}
