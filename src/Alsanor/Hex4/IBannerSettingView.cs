/*
 * A view that raises clicks on a banner item, confirm (onClickComfirm) and back, and refreshes the
 * items in its grid.
 */
namespace Alsanor.Hex4
{
	public interface IBannerSettingView : IWireableView
	{
		event System.Action<BannerSettingItem> onClickBannerItem;
		event System.Action onClickComfirm;
		event System.Action onClickBack;
		UIGrid panelGrid { get; set; }
		int currentSelectItemIndex { get; set; }
		void RefreshBannerItems();
	}
}
