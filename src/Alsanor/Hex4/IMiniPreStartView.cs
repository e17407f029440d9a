/*
 * The pre-start screen of a mini level: its mediator pushes texts, avatar, energy, coin and
 * currency figures, objective progress, stars, skill items and mini level progress into it, and
 * the view raises start, cancel, avatar, dice with an int, buying, UI update and avatar switch
 * events back. getSelectedBuff hands back the selected buffs as a list of ints.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniPreStartView : IWireableView
	{
		string switchBtText { set; }
		string energyAmountText { set; }
		int energyAmount { set; }
		event Action onStart;
		event Action onCancel;
		event Action onAvatar;
		event Action<int> onDice;
		event Action onBuyCurrency;
		event Action onBuyCoin;
		event Action onUpdateUI;
		event Action onSwitchAvatar;
		string titleText { set; }
		string buttonText { set; }
		string energyButtonText { set; }
		string talkText { set; }
		int avatarID { set; }
		string avatarSprite { set; }
		string objectivesDescriptionText { set; }
		string itemdesc { get; set; }
		IList<ObjectiveProgress> progress { set; }
		/// <summary>
		/// Coin and currency each have a read-write amount and a cast counterpart.
		/// </summary>
		int coin { get; set; }
		int castCoin { get; set; }
		int currency { get; set; }
		int castCurrency { get; set; }
		void SetStars(int stars);
		void SetUseEnergy(bool useEnergy);
		List<int> getSelectedBuff();
		void SetSkillItem(List<Custem_Level_Item> skillItems);
		void RefreshShowAvatar(ICharacterInfo avatar, List<IAvatarItem> items, int miniID, IAvatarAnimation animation);
		void SetMiniLevelsProgress(List<int> states);
		void SetAvatatBtn(bool visible);
		void SetDifficultyLabelActive(bool active);
	}
}
