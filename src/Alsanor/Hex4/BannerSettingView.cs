/*
 * Lists the user's banners as clones of a template item in a scrolling grid and marks the one
 * currently in use. Banner, confirm and back taps go out to subscribers. Each tap is rate-limited
 * through LockUI(0.4f), and its event is raised only when there is a subscriber.
 */
using UnityEngine;

/// <summary>
/// One banner cell: the id it stands for, the flag shown when it is the current banner, and the
/// texture that displays it.
/// </summary>
public class BannerSettingItem : MonoBehaviour
{
    public GameObject selectedFlag;

    public UITexture bg;

    public string bannerID = "0";

}

namespace Alsanor.Hex4
{
	public class BannerSettingView : WireableView, IBannerSettingView
	{
       public UIGrid PanelGrid;
        public GameObject ItemModel;
		public UIScrollView ScrollView;
        System.Action<BannerSettingItem> _OnClickBannerItem;
        System.Action _OnClickComfirm;
        System.Action _OnClickBack;
        public event System.Action<BannerSettingItem> onClickBannerItem
        {
            add { _OnClickBannerItem += value; }
            remove { _OnClickBannerItem -= value; }
        }
        public event System.Action onClickComfirm
        {
            add { _OnClickComfirm += value; }
            remove { _OnClickComfirm -= value; }
        }
        public event System.Action onClickBack
        {
            add { _OnClickBack += value; }
            remove { _OnClickBack -= value; }
        }

		static private bool ss = false;
        /// <summary>
        /// The panel grid.
        /// </summary>
        public UIGrid panelGrid { get; set; }

        /// <summary>
        /// The item model.
        /// </summary>
        public GameObject itemModel { get; set; }

        /// <summary>
        /// The index of the current selected item.
        /// </summary>
        public int currentSelectItemIndex { get; set; }

        void Awake()
        {
		

        }

        void OnEnable()
        {
            // The scroll view returns to its start each time the view is enabled.
            ScrollView.ResetPosition();
        }
		public void OnClickBannerItem(BannerSettingItem item)
		{
            if (!LockUI(0.4f)) 
                return;

			if(_OnClickBannerItem != null)
			{
				_OnClickBannerItem(item);
			}
		}
       
        public void OnClickComfirm()
        {
            if (!LockUI(0.4f)) 
                return;
            if (_OnClickComfirm != null)
            {
                _OnClickComfirm();
            }
        }
        public void OnClickBack()
        {
            if (!LockUI(0.4f))
                return;
            if (_OnClickBack != null)
            {
                _OnClickBack();
            }
        }

        public void RefreshBannerItems()
        {
            panelGrid = PanelGrid;
            itemModel = ItemModel;
            // Existing cells are removed first, so each call rebuilds the list from the user
            // model, and an empty totalBanners leaves an empty grid. currentSelectItemIndex is
            // reset to -1 and is not set again here.
            shaco.UnityHelper.RemoveChildren(panelGrid.gameObject);
            var user = ModelInstance.Instance.user;
            currentSelectItemIndex = -1;
            for (int i = 0; i < user.totalBanners.Count; ++i)
            {
               GameObject newGameObject = NGUITools.AddChild(panelGrid.gameObject, itemModel.gameObject);

                var item = newGameObject.GetComponent<BannerSettingItem>();

                item.bannerID = user.totalBanners[i];
				                
                // Only the cell whose id equals user.currentBanner shows its flag. With banners
                // ["3", "7"] and current "7", only the second cell does, and the textures load
                // from "RankBanner/3" and "RankBanner/7".
                item.selectedFlag.SetActive(user.currentBanner == item.bannerID);

                item.bg.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("RankBanner/" + item.bannerID);

                // Each clone gets a y offset from its index, and panelGrid.Reposition then lays
                // the cells out. Clones are activated explicitly, so they show even if the
                // template is inactive.
                newGameObject.transform.localPosition = new Vector3(0, i, 0);
                newGameObject.SetActive(true);
            }
            panelGrid.Reposition();
            ScrollView.UpdateScrollbars(true);
              
        }
	}
}
