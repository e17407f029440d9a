/*
 * Contract between a pre-start view and whatever drives it. Set-only properties and the Refresh
 * and Set methods push text, numbers, avatar, objectives and skill items into the view, while its
 * events report back to the driver. Most properties are write-only, but itemdesc, coin, castCoin,
 * currency, castCurrency and isAdOpen can also be read back. getSelectedBuff returns the view's
 * current selection as ints.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPreStartView : IWireableView
	{
		string subTitle { set; }
		void RefreshView(int levelNum);
		void SetDifficultyFlags(bool active);
		event System.Action onStart;
		event System.Action onCancel;
		event System.Action onAvatar;
		/// <summary>
		/// onDice carries an int; onSNSShareTest carries a string; the other events carry nothing.
		/// </summary>
		event System.Action<int> onDice;
		event System.Action onBuyCurrency;
		event System.Action onBuyCoin;
		event System.Action onUpdateUI;
		event System.Action onSwitchAvatar;
		event Action<string> onSNSShareTest;
		event Action onVedioAdFinish;
		event Action onShowVedioAd;
		string switchBtText { set; }
		void OnEsc();
		string energyAmountText { set; }
		int energyAmount { set; }
		string titleText { set; }
		string buttonText { set; }
		string energyButtonText { set; }
		string talkText { set; }
		int avatarID { set; }
		string avatarSprite { set; }
		string objectivesDescriptionText { set; }
		string itemdesc { get; set; }
		IList<ObjectiveProgress> progress { set; }
		int coin { get; set; }
		int castCoin { get; set; }
		int currency { get; set; }
		int castCurrency { get; set; }
		void BeginLevel();
		void SetStars(int stars);
		void SetUseEnergy(bool useEnergy);
		List<int> getSelectedBuff();
		void SetSkillItem(List<Custem_Level_Item> skillItems, bool isNewLevel, int currLevel, List<int> unlockItem);
		void RefreshShowAvatar(ICharacterInfo avatar, List<IAvatarItem> items, int miniID, IAvatarAnimation animation);
		void SetMiniLevelsProgress(List<int> states);
		void SetAvatatBtn(bool visible);
		bool isAdOpen { get; set; }
		void SetVedioAdActive(bool active, DateTime nowDate, DateTime openDate);
		void ConfirmShowVedioAd();
	}
}
