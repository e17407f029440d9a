/*
 * Top-bar HUD showing currency, coin, energy and next-life texts, with sale and recharge markers
 * toggled from an activity config. Text properties are set from outside and copied to labels by
 * RefreshLabel, while RefreshCoin and RefreshCurrency format and apply a value in one step. Taps
 * on the add buttons must pass LockUI(0.4f) before their event fires, and a number typed into the
 * input label can set the level list's currentLevelIndex.
 */
using System;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class AppHUDView : WireableView, IAppHUDView
	{
		public UILabel timeToNextLifeLabel;
		public UILabel currencyLabel;
		public UILabel coinLabel;
		public UISprite[] hearts;
		public UILabel energyAmountLabel;
		public GameObject energyPanel;
		public GameObject currencySale;
		public GameObject energySale;
		public GameObject coinSale;
		public GameObject settingNode;
		public GameObject rechargeSpeedUp;
		public GameObject inputLable;
		public GameObject topBar;
		public float pos_Y_Offset;

		public event Action onAddCurrency;
		public event Action onAddEnergy;
		public event Action onAddCoin;
		public event Action onSetting;

		public event Action onStartTestLevel;  //跳关按钮调用

		// Properties
		//=====================================================
		public string nextLiveAtText { private get ; set ;} // next live text
		public string currencyText { private get ; set ;} // currency text
		public string coinText { private get ; set ;} // coin text
		public int lives { private get ; set ;} // lives
		public string energy { private get ; set ;}  // energy



		// UnityMethods
		//=====================================================
		void Start()
		{
			inputLable.SetActive(false);
			ForIPhoneX();
		}

		public void StartTestLevel()
		{
			
			// The typed number is treated as one-based: entering 5 sets currentLevelIndex to 4
			// before onStartTestLevel fires.
			int targetLevl = ExtensionString.ToInt(inputLable.GetComponent<UILabel>().text, 0, true)  - 1;
			ModelInstance.Instance.levelListService.currentLevelIndex =targetLevl;
			if(null!= onStartTestLevel) onStartTestLevel();
		}
		// Refresh
		//=====================================================
		public override void Refresh ()
		{
			RefreshLabel();
			NGUITools.SetActive(gameObject, true);
		}

		public void SetActivity(IActivityConfig activity)
		{
			// CheckActivity is called before any of the activity's flags is read.
			activity.CheckActivity();
			currencySale.SetActive(activity.discountCurrency);
			energySale.SetActive(activity.discountEnergy);
			coinSale.SetActive(activity.discountCoin);
			rechargeSpeedUp.SetActive(activity.energyRecharge);
			if(activity.energyRecharge)
				timeToNextLifeLabel.color = new Color(1.0f,0.3529412f,0.3529412f);
			else
				timeToNextLifeLabel.color = new Color(0.54901963f, 0.34901962f, 0.18823530f);
		}

		public void RefreshLabel()
		{
			currencyLabel.text = currencyText;
			coinLabel.text = coinText;
			energyAmountLabel.text = energy;
			timeToNextLifeLabel.text = nextLiveAtText;
		}
		void ForIPhoneX()
		{
			// Both screen sizes are ints, so the ratio is truncated. For example, 2436 by 1125
			// gives 2 and shifts the bar by pos_Y_Offset, while 1920 by 1080 gives 1 and leaves it
			// in place.
			float rate = Screen.height / Screen.width;
			if (rate >= 2)
			{
				Vector3 pos = topBar.transform.localPosition;
				topBar.transform.localPosition = new Vector3(pos.x, pos.y + pos_Y_Offset, pos.z);
			}
		}

		/// <summary>
		/// Starts false, so a first SetUseEnergy(false) changes nothing and the energy panel keeps
		/// the state it has in the scene.
		/// </summary>
		bool _useEnergy = false;
		public void SetUseEnergy(bool useEnergy)
		{
			if(_useEnergy != useEnergy)
			{
				_useEnergy = useEnergy;
				NGUITools.SetActive(energyPanel, useEnergy);
			}
		}

		public void OnAddCurrency()
		{
			// When LockUI returns false, the tap is dropped and no event is raised.
			if(!LockUI(0.4f))
				return;
			
			if (null != onAddCurrency)
				onAddCurrency();
		}

		public void OnAddEnergy()
		{
			if(!LockUI(0.4f))
				return;

			if (null != onAddEnergy)
				onAddEnergy();
		}

		public void OnAddCoin()
		{
			if(!LockUI(0.4f))
				return;

			if (null != onAddCoin)
				onAddCoin();
		}

		public void RefreshCoin(int coin)
		{
			// The n0 format groups thousands and drops decimals, so under an English culture
			// 1234567 becomes 1,234,567.
			coinText = coin.ToString("n0");
			coinLabel.text = coinText;
		}

		public void RefreshCurrency(int currency)
		{
			currencyText = currency.ToString("n0");
			currencyLabel.text = currencyText;
		}

		//setting button on click
		public void OnSetting()
		{
			NGUIMask.CurrentInstance.LockUI(1.0f);
			StartCoroutine(DelayInvoke(onSetting, 0.2f));
		}

		public void ShowSetting(bool show)
		{
			settingNode.SetActive(show);
		}
	}
}
