/*
 * Builds and lays out the currency shop panel. AddPackage clones the hidden row prefab into the
 * grid once per package and records each row. Refresh then resizes the background, places the two
 * law objects to fit the row count, and repositions the grid. Clicks on rows, close, retry and the
 * law buttons are raised as events after a short delay. For all of them except the law buttons,
 * the base view's input lock gates the event. CleanUp unsubscribes and destroys every row so the
 * panel can be rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Alsanor.Hex4
{


    public class ProductData
    {
        public string productID;  
        public string localizedTitle;
        public string isoCurrencyCode;
        public decimal localizedPrice;
        public string localizedPriceString;
    }


	public  class AddCurrencyView:WireableView, IAddCurrencyView
	{
		public event Action onClose;//关闭按钮被按下
		public event Action<int> onBuyClick;//购买按钮被按下
		public event Action onRetry;
		public event Action onLawA;
		public event Action onLawB;
		public int spacing = 260;
		public int itemsXOffset;
		public int itemsYOffset = -100;
		public GameObject lawAObj;
		public GameObject lawBObj;
		public GameObject listItemPrefab;
		public UIGrid grid;
		public GameObject retryBtn;
		public GameObject[] jp_law;
		public UISprite bgSprite;
		
		private string _addMore;
		private string _addNoMore;
		private List<AddCurrencyListItemView> _displayedItems = new List<AddCurrencyListItemView>();

		/// <summary>
		/// Both law objects follow the value only when the language is "jp". In every other
		/// language, law A is hidden and law B is left untouched.
		/// </summary>
		public bool isCurrenyLawShow{
			set{
				var _language = LocalFontContainer.Instance.language;
				var isJp = (_language.Equals("jp"))? true:false;	
				if (isJp) {
					lawAObj.SetActive(value);
					lawBObj.SetActive(value);
				}else{
					lawAObj.SetActive(false);
				}
			}
		}

		public string titleText { private get; set; }

		public string captionText { private get; set; }

		public string retryText { private get; set; }

		public ILocalizationService localizationService { get; set; }

		public string addMore {
			set { _addMore = value; }
		}

		public string addNoMore {
			set { _addNoMore = value; }
		}

		/// <summary>
		/// Each row is unsubscribed before it is destroyed so the destroyed row no longer holds
		/// this view's handler. DestroyChildren then removes any grid children that were not
		/// tracked in _displayedItems.
		/// </summary>
		public void CleanUp() {

			for (int i = 0, iMax = _displayedItems.Count; i < iMax; i++) {
				var listItemViews = _displayedItems[i];
				listItemViews.onItemSelected -= OnItemSelected;
				DestroyImmediate(listItemViews.gameObject);
			}
			grid.transform.DestroyChildren();
			_displayedItems.Clear();
		}

		public override void Refresh() {
			// The prefab is only a template for AddPackage, so it is kept inactive. Rows cloned
			// from it are activated separately.
			listItemPrefab.SetActive(false);
			base.Refresh();
            LocalFontContainer _instance=LocalFontContainer.Instance;
            // The value 251 is kept when LocalFontContainer.Instance is null or the language is
            // "jp". Any other language uses 0.
            float xOfffset = 251;
            if (null != _instance)
            {
                if (_instance.language != "jp")
                {
                    xOfffset = 0;
                }
            }
				
			// Six rows give a background height of 1120 and law y -860. Five rows give 1000 and
			// -660. Any other count falls back to the six-row layout.
			if (_displayedItems.Count == 6) {
                bgSprite.height = 1120;
                lawAObj.transform.localPosition = new Vector3(lawAObj.transform.localPosition.x, -860, 0);
                lawBObj.transform.localPosition = new Vector3(xOfffset, -860, 0);
			} else if (_displayedItems.Count == 5) {
                bgSprite.height = 1000;
                lawAObj.transform.localPosition = new Vector3(lawAObj.transform.localPosition.x, -660, 0);
                lawBObj.transform.localPosition = new Vector3(xOfffset, -660, 0);
			} else {
                bgSprite.height = 1120;
                lawAObj.transform.localPosition = new Vector3(lawAObj.transform.localPosition.x, -860, 0);
                lawBObj.transform.localPosition = new Vector3(xOfffset, -860, 0);
			}
            int num=0, max=_displayedItems.Count;
            AddCurrencyListItemView items;
            // Every row is re-activated before Reposition, so the grid lays out all recorded rows.
            for (;num<max;++num)
            {
                items=_displayedItems[num];
                items.gameObject.SetActive(true);
            }
			LayoutPackages();
		}

		public void LayoutPackages() {
            grid.Reposition();
		}

		public void ShowRetryButton(bool visible) {
			NGUITools.SetActive(retryBtn, visible);
		}

		/// <summary>
		/// Picks one of three displays. With no promotion, the sale node is hidden. A
		/// first-purchase pack shows discountRate as a percent; a rate of 0.5 gives "50%OFF". A
		/// normal sale shows the extra amount as a rounded-up percent of the original amount.
		/// </summary>
		private void ShowDiscountLabel(AddCurrencyListItemView item, bool _isJp, CurrencyPackage originPackage,
		                               CurrencyPackage discountPackage) {

			// 没推广活动
			if (discountPackage == null && !originPackage.onlyFirst) {
				item.saleNode.SetActive(false); 
                item.amountLabelSub.text = string.Format("[7E634C]{0}[-]", localizationService.GetText("shop_number"));
			}else{
				int discount = 0;
				// 首充双倍推广活动
				if (originPackage.onlyFirst) {
					discount = (int)(originPackage.discountRate * 100);
					item.discountLabel.text = discount + "%OFF";
                    item.amountLabelSub.text = string.Format("[7E634C]{0}[-]", localizationService.GetText("shop_number"));
				} else {
					// 普通折扣促销活动
					int temp = discountPackage.amountGained - originPackage.amountGained;				
					discount = Mathf.CeilToInt(temp * 100 / (float)originPackage.amountGained);
					item.discountLabel.text = localizationService.GetText("addcurrency_sale_extra_tip", discount + "%");
                
                    if (temp>0)
                    {
                        item.amountLabelSub.text = string.Format("[FF5A5A]+{0}[-][7E634C]{1}[-]",temp, localizationService.GetText("shop_number"));
                    }
                    int tempSub = discountPackage.subGained - originPackage.subGained;				
                    if (tempSub>0)
                    {
                        item.bonusLabel.text = localizationService.GetText("addcurrency_sale_extra_detail", originPackage.subGained, tempSub) ;
                    }

				}
                item.discountLabel.gameObject.SetActive((discount > 0));
                bool needShowSale=false;

                // The sale node is also shown when the percent is not positive but the amount or
                // the bonus differs between the two packages.
                if ((discount > 0)
				    || (discountPackage != null && (originPackage.amountGained != discountPackage.amountGained
				    || originPackage.subGained != discountPackage.subGained))) {
					needShowSale=true;
				}
				item.saleNode.SetActive(needShowSale);
			}
		}

		/// <summary>
		/// The discount package, when present, supplies the price, icon, bonus and first-purchase
		/// flag. The main amount label always shows the original amount, and ShowDiscountLabel adds
		/// any extra. The row must be added before Refresh for it to be laid out.
		/// </summary>
		public void AddPackage(int index,  bool _isJp, string subgainedText, CurrencyPackage originPackage, CurrencyPackage discountPackage) {
			CurrencyPackage package;

			if (discountPackage != null) {
				package = discountPackage;
			} else {
				package = originPackage;
			}

			
			string price;
            string pricePrefix = package.realPricePrefix;
            // Any prefix that contains "JPY" becomes a yen sign. For example, a prefix of "JPY"
            // with an amount of 120 renders as "￥120".
            if (pricePrefix.Contains("JPY")) {
                pricePrefix = "￥";
			}
            price = pricePrefix + package.realPriceAmount;

			string iconsSprite = package.iconId;
			int amountGained = originPackage.amountGained;

			var itemGO = NGUITools.AddChild(grid.gameObject, listItemPrefab);
            itemGO.SetActive(true);
			var listItemView = itemGO.GetComponent<AddCurrencyListItemView>();
			listItemView.priceLabel.text = price;
			listItemView.amountLabel.text = amountGained.ToString();
			// The amount label's x plus its width plus 8 gives the sub label's x. The width is
			// read after the amount text is set.
			float offsetOfX = listItemView.amountLabel.transform.localPosition.x
                + listItemView.amountLabel.width +8;
            listItemView.amountLabelSub.transform.localPosition = new Vector3(offsetOfX,listItemView.amountLabelSub.transform.localPosition.y,listItemView.amountLabelSub.transform.localPosition.z);
			// The handler reports this index when the row is clicked, and the GameObject is named
			// after the same index.
			listItemView.index = index;
			listItemView.name = index + string.Empty;
			listItemView.onItemSelected += OnItemSelected;
			if (package.subGained==0)
			{
				listItemView.bonusLabel.text=string.Empty;
			}
			else
			{	
                listItemView.bonusLabel.text = string.Format(subgainedText,package.subGained);
			}

			ShowDiscountLabel(listItemView,_isJp, originPackage, discountPackage);
            listItemView.DisplaySprite(iconsSprite,package.onlyFirst);
			// Recording the row lets Refresh activate it and CleanUp destroy it and unsubscribe
			// it.
			_displayedItems.Add(listItemView);
		}

		/// <summary>
		/// The base lock holds for 1.5 seconds. A second click during that time is dropped, and the
		/// purchase event fires after the default 0.2-second delay.
		/// </summary>
		private void OnItemSelected(int selectedIndex) {
			if (onBuyClick != null) {
                if (!LockUI(1.5f)) {
					return;
				}
				StartCoroutine(DelayInvoke(() => onBuyClick(selectedIndex)));
			}
		}


		public void CloseClicked() {
			if (onClose != null) {
				if (!LockUI()) {
					return;
				}
				StartCoroutine(DelayInvoke(onClose));
			}
		}

		/// <summary>
		/// After 2 seconds, DelayCheckRetryButton shows the retry button again if
		/// IAPService.Instance is null or has no product data.
		/// </summary>
		public void OnRetry() {
			if (onRetry != null) {
				if (!LockUI(2.0f)) {
					return;
				}
				StartCoroutine(DelayInvoke(onRetry));
				StartCoroutine(DelayInvoke(DelayCheckRetryButton, 2.0f));
			}
		}
		/// <summary>
		/// The law buttons use the shared NGUIMask lock instead of this view's lock. Its return
		/// value is not checked, so the event is always scheduled.
		/// </summary>
		public void OnLawA(){
			//法规A
			NGUIMask.CurrentInstance.LockUI(0.6f);
			StartCoroutine(DelayInvoke(onLawA));
		}
		public void OnLawB(){
			//法规B
			NGUIMask.CurrentInstance.LockUI(0.6f);
			StartCoroutine(DelayInvoke(onLawB));
		}
		private void DelayCheckRetryButton() {
			if (IAPService.Instance == null
			    || IAPService.Instance.GetAllLocalProductData().Count <= 0) {
				ShowRetryButton(true);
			}
		}
	}
}
