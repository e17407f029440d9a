/*
 * Scrolls a strip of items page by page, with span_x units per page. The transform moves while the
 * panel's clip offset moves the opposite way, so the visible window stays in place. Valid x runs
 * from start_offset_x down to end_offset_x. A drag moves the strip freely and, on release, picks
 * the neighbouring page; Next and Pre step one page; Update eases to the chosen page and then
 * lights its dot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4 {
	public class MypageScrollView : MonoBehaviour {
		public int start_offset_x;
		public int span_x;
        [HideInInspector]
		public int end_offset_x;
		public UIPanel mPanel;

		/// <summary>
		/// True while easing toward targetPos; drags are ignored during that time.
		/// </summary>
		private bool isDrag;
		private Vector3 targetPos;
		private Vector3 lastPos;

		public MypageIndexGrid indexGrid;

		public UIGrid itemGrid;
		public MyPage_UI_Item itemObj;

		public int divisor;

		public void SetEndOffsetX(int multi){
			// e.g. span 600, start 0 and multi 2 give -1200 and three dots.
			this.end_offset_x = 0 - span_x * multi + start_offset_x;
			indexGrid.SetIndex(multi + 1);
		}

		public void Clear(){
			indexGrid.Clear();
			NGUITools.DestroyChildren(itemGrid.transform);
			itemGrid.repositionNow = true;
			this.transform.localPosition = new Vector3(start_offset_x, this.transform.localPosition.y, this.transform.localPosition.z);
			this.mPanel.clipOffset = new Vector2(start_offset_x, this.mPanel.clipOffset.y);
		}

		public void MoveRelative (Vector3 relative)
		{
			this.transform.localPosition += relative;
			Vector2 clip = this.mPanel.clipOffset;
			clip.x -= relative.x;
			clip.y -= relative.y;
			this.mPanel.clipOffset = clip;
		}

		void Update(){
			if(!isDrag){
				return;
			}
			if(Mathf.Abs(this.transform.localPosition.x - targetPos.x) > 4){
				Vector3 prePos = this.transform.localPosition;
				// Each frame covers a share of the remaining gap set by deltaTime times 15, so the
				// motion slows near the target.
				Vector3 disPos = Vector3.Lerp(this.transform.localPosition, targetPos, Time.deltaTime * 15f);
				MoveRelative(disPos - prePos);
			}else{
				isDrag = false;
				MoveRelative(targetPos - this.transform.localPosition);
				// The dot index is |x / span_x| rounded, e.g. -1200 with span 600 lights dot 2.
				float index = targetPos.x / span_x;
				index = Mathf.Abs(index);
				int result = Mathf.RoundToInt(index);
				indexGrid.Toggle(result);
			}
			
		}

		void OnDrag (DragGesture dragGesture)
		{
			if (this.isDrag) {
				return;
			}

			if (dragGesture.Phase == ContinuousGesturePhase.Started) {
				// The starting point is snapped to the nearest page, and all dots stay dark until
				// the move settles.
				lastPos = new Vector3(NormalizeSpan(this.transform.localPosition.x, span_x), 
				                      this.transform.localPosition.y, 
				                      this.transform.localPosition.z);
				indexGrid.Toggle(-1);
			} else if (dragGesture.Phase == ContinuousGesturePhase.Updated) {
				Vector2 delta = dragGesture.DeltaMove;
				Vector3 relative = new Vector3(delta.x, 0, 0);
				targetPos = this.transform.localPosition + relative;
				// Moves that would leave the valid range are dropped.
				if (IsPositionValid(targetPos)) {
					MoveRelative (relative); 
				}
			} else if (dragGesture.Phase == ContinuousGesturePhase.Ended) {
				float total = dragGesture.TotalMove.x;
				// A leftward drag targets the next page and a rightward drag the previous one. A
				// total of exactly zero keeps targetPos from the last update.
				if (total < 0) {
					targetPos = new Vector3(lastPos.x - span_x, lastPos.y, lastPos.z);
				} else if (total > 0) {
					targetPos = new Vector3(lastPos.x + span_x, lastPos.y, lastPos.z);
				}

				if (IsPositionValid(targetPos)) {
					
				} else {
					// A target outside the range falls back to the starting page.
					targetPos = lastPos;
				}

				isDrag = true;
			}
		}

		/// <summary>
		/// Next moves the content left to the following page, and Pre moves it right to the earlier
		/// one.
		/// </summary>
		public void Next(){
			MoveTo(-1);
		}

		public void Pre(){
			MoveTo(1);
		}

		void MoveTo(int direction){
			
			int isNext = 0;
			if(direction > 0){
				isNext = 1;
			}else if(direction < 0){
				isNext = -1;
			}
			lastPos = new Vector3(NormalizeSpan(this.transform.localPosition.x, span_x), 
			                      this.transform.localPosition.y, 
			                      this.transform.localPosition.z);
			indexGrid.Toggle(-1);

			targetPos = new Vector3(lastPos.x + isNext * span_x, lastPos.y, lastPos.z);

			if (IsPositionValid(targetPos)) {
				
			} else {
				targetPos = lastPos;
			}

			isDrag = true;
		}

		bool IsPositionValid(Vector3 pos){
			// Both bounds are inclusive, with half a unit of slack.
			if(pos.x <= (start_offset_x + 0.5f) && pos.x >= (end_offset_x - 0.5f)){
				return true;
			}else{
				return false;
			}
		}

		float NormalizeSpan(float x, float span){
			// Positive x maps to 0. Negative x goes to the nearest multiple of span, e.g. -650
			// with span 600 gives -600. Mathf.RoundToInt rounds halves to even, so -900 gives
			// -1200.
			if(x > 0){
				x = 0;
			}else if(x < 0){
				float tmp = x/span;
				int result = Mathf.RoundToInt(tmp);
				return result * span;
			}
			return 0;
		}

		public void SetItems(List<IAvatarItem> items, List<int> selectItems, int newID){
			// Uses the first UIGrid found on this object or its children; the local name shadows
			// the indexGrid field.
			UIGrid indexGrid = this.transform.GetComponentInChildren<UIGrid>();
			if(indexGrid != null){
				MypageScrollView scrollView = GetComponentInChildren<MypageScrollView>();
				// This overload fits five items per page; the other overload uses divisor.
				scrollView.SetEndOffsetX(GetItemMulti(items.Count, 5)); 
				for(int i = 0; i < items.Count; i++){
					GameObject obj = CreateItem(itemObj.gameObject);
					indexGrid.AddChild(obj.transform);
					obj.transform.localScale = Vector3.one;
					MyPage_UI_Item uiItem = obj.GetComponent<MyPage_UI_Item>();
					uiItem.SetItem(items[i].icon_name);
					if(selectItems.Contains(items[i].id)){
						uiItem.SetState(MyPage_UI_Item.SelectState.Select);
					}else{
						uiItem.SetState(MyPage_UI_Item.SelectState.Unselect);
					}
					uiItem.itemID = items[i].id;
					if(uiItem.itemID == newID){
						// The item template must carry a NewTip component for the item that
						// matches newID.
						NewTip tip = obj.GetComponent<NewTip>();
						tip.SetState(true);
					}
				}

				// The grid lays out on its next update rather than at once.
				indexGrid.repositionNow = true;
			}
		}

		public void SetItems(List<KeyValuePair<int, string>> items, int selectItem, int newID){
			UIGrid indexGrid = this.transform.GetComponentInChildren<UIGrid>();
			if(indexGrid != null){
				MypageScrollView scrollView = GetComponentInChildren<MypageScrollView>();
				scrollView.SetEndOffsetX(GetItemMulti(items.Count, divisor)); 
				for(int i = 0; i < items.Count; i++){
					GameObject obj = CreateItem(itemObj.gameObject);
					indexGrid.AddChild(obj.transform);
					obj.transform.localScale = Vector3.one;
					MyPage_UI_Item uiItem = obj.GetComponent<MyPage_UI_Item>();
					uiItem.SetItem(items[i].Value);
					if(items[i].Key == selectItem){
						uiItem.SetState(MyPage_UI_Item.SelectState.Select);
					}else{
						uiItem.SetState(MyPage_UI_Item.SelectState.Unselect);
					}
					uiItem.itemID = items[i].Key;
					if(uiItem.itemID == newID){
						NewTip tip = obj.GetComponent<NewTip>();
						tip.SetState(true);
					}
				}
				indexGrid.repositionNow = true;
			}
		}

		/// <summary>
		/// Returns the number of pages after the first: 10 items at 5 per page give 1, 11 items
		/// give 2, and 0 items give -1, which adds no dots.
		/// </summary>
		int GetItemMulti(int num, int divisor){
			int yushu = num % divisor;
			if(yushu == 0){
				int result = num/divisor - 1;
				return result;
			}else{
				return num / divisor;
			}
		}

		GameObject CreateItem(GameObject src){
			GameObject obj = GameObject.Instantiate(src) as GameObject;
			return obj;
		}

		public void ResetState(){
			List<Transform> list = itemGrid.GetChildList();
			for(int i = 0; i < list.Count; i++){
				MyPage_UI_Item item = list[i].GetComponent<MyPage_UI_Item>();
				item.SetState(MyPage_UI_Item.SelectState.Unselect);
			}
		}                       
		
	}
}
