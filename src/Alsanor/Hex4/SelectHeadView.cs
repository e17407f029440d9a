/*
 * Avatar picker. HeadItemView is one clickable head in the list, and SelectHeadView builds a grid
 * of these from a list of HeadData. InitHeads marks the list to be rebuilt and starts ShowList,
 * which creates one item per entry and subscribes to each item's onSelectHead. OnSelectHead keeps
 * exactly one item highlighted and records the choice in userHeadID. OnSelectConfirm reports that
 * id through onConfirm after the UI lock and delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


namespace Alsanor.Hex4 {
	public class HeadItemView : MonoBehaviour
	{
		public GameObject on;
		public GameObject off;
		public UISprite head;

		public int id;
		
		public event Action<string, bool> onSelected = delegate { };
		public event Action<int> onSelectHead;
		private bool _selected;

		private static Action<string, bool> onNonImage;
		
		void Awake(){
			ResetValues();
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			
			set
			{
				// A selected head is dimmed to half alpha, and an unselected head is shown at full
				// alpha.
				head.alpha = !value ? 1f : 0.5f;		
				_selected = value;
			}
		}

		public void Init(string iconName, int id)
		{

			// A sprite name missing from the atlas falls back to "1".
			if( head.atlas != null ){
				var spriteData = head.atlas.GetSprite(iconName);
				if (spriteData == null) {
					iconName = "1";
				}
			}
			
			head.spriteName = iconName;
			Selected = false;
			this.id = id;
		}

		public void OnItemSelected()
		{
			// Clicking an already selected head does nothing; otherwise the item marks itself and
			// reports its id, and the view clears the other items.
			if ( Selected ){
				return; 
			} else {
				Debug.LogWarning("OnItemSelected");
				Selected =  !Selected;
				if( onSelectHead != null){
					onSelectHead(id);
				}
			}

		}
		
		void OnDisable()
		{

		}
		
		private void ResetValues()
		{
			Selected = false;
			id = 0;
		}
	}

	public class HeadData {
		public int h_id {get;set;}
		/// <summary>
		/// The icon name is just the id as text, so an h_id of 7 gives sprite "7".
		/// </summary>
		public string h_icon {get{ return string.Empty  + h_id;}}
	}

	public class SelectHeadView : WireableView, ISelectHeadView {	
		const int SPACING = 16;


		public GameObject headPrefab;

		public UIScrollView scrollView;
		public UIGrid grid;

		public UILabel title;
		public string titleText { private get; set; }
		public string askText { private get; set; }
		public string selectAllText { private get; set; }

		public int userHeadID {
			get;set;
		}

		public IAudioService audioService { get; set; }

		private bool isInited = false;
		private bool _selectAll;
		private readonly List<HeadItemView> displayedItems = new List<HeadItemView>(); 
		private IImageCachingService _imageCachingService; 
		private List<HeadData> headList; 

		public event Action onClose = delegate {};
		public event Action<int> onConfirm = delegate {};

		public override void Refresh ()
		{
			ResetItems();
		}
		
		public void InitHeads(List<HeadData> headList, IImageCachingService imageCache){
			// Clearing isInited makes ShowList rebuild the grid from the new list.
			isInited = false;
			this.headList = headList;
			StartCoroutine(ShowList());
		}

		private void ResetItems()
		{
			foreach (var item in displayedItems) {		
				// Brings the highlight back in line with userHeadID, for example after the view is
				// shown again.
				item.Selected = userHeadID == item.id;
			}
		}
		
		System.Collections.IEnumerator ShowList()
		{
			scrollView.ResetPosition();
			// The grid is rebuilt only once per InitHeads; later runs only reset the scroll
			// position.
			if ( headList != null && !isInited) {
				NGUITools.DestroyChildren(grid.transform);
				displayedItems.Clear();
				foreach (var data in headList) {
					var item = NGUITools.AddChild (grid.gameObject, headPrefab);
					var itemView = item.GetComponent<HeadItemView>();
					itemView.onSelectHead += OnSelectHead;
					itemView.Init(data.h_icon,data.h_id);
					itemView.Selected = data.h_id == userHeadID;
					grid.AddChild(item.transform);			
					displayedItems.Add (itemView);
				}
				grid.Reposition();
				isInited = true;
			}
			// Waits one frame and then 0.3 s so the grid layout has settled before the scrollbars
			// are updated.
			yield return null;
			yield return new WaitForSeconds(0.3f);
			scrollView.UpdateScrollbars ();
		}

		void AddFriend(int index, string id, string name, Sprite portrait)
		{

		}
		
		public override void Remove()
		{
			_imageCachingService = null;
		}

		public void OnClose(){
			if (onClose != null) {
				if( LockUI(0.4f) ){
					StartCoroutine (DelayInvoke(onClose, 0.2f));
				}
			}
		}

		public void OnSelectHead(int h_id){
			audioService.Play( AudioId.NeutralButtonReal, true );
			userHeadID = h_id;
			foreach( var item in displayedItems){
				item.Selected = item.id == h_id;
			}
		}

		public void OnSelectConfirm(){
			if ( onConfirm != null ){
				if( LockUI(0.4f) ){
					// The lambda reads userHeadID when it fires, 0.2 s later, so a selection made
					// in that time is the one sent.
					StartCoroutine (DelayInvoke(()=>{onConfirm(userHeadID);}, 0.2f));
				}
			}
		}
	}
}
