/*
 * The contract between the gacha screen and its mediator. The mediator fills properties for
 * currency, tickets, costs, credit progress and score levels. The view raises events for player
 * actions such as drawing, cancelling, exchanging credits and opening tips. Refresh methods redraw
 * the draw result, the credit exchange, the avatar and the score-up panels. It extends
 * IWireableView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IGachaView : IWireableView
	{
		bool isCurrencyGacha { get; set; }
		IAvatarAnimationList avatarAnimationList { get; set; }
		int coin { get; set; }
		int ticket { get; set; }
		string themeName { set; }
		/// <summary>
		/// oldScoreLevel and newScoreLevel are level lists, the same shape RefreshScoreUp takes as
		/// its old and new levels.
		/// </summary>
		List<int> oldScoreLevel { get; set; }
		List<int> newScoreLevel { get; set; }
		event Action<bool> onGachaDone;
		event Action<int> onGachaSpecialDone;
		event Action onCancel;
		event Action onCoinShop;
		event Action<int> onCreditExchange;
		event Action<int, int> onClickItemTip;
		event Action checkHasNewItem;
		event Action outOfTicket;
		event Action onCheckCreditExchange;
		event Action onShowGachaTicketList;
		/// <summary>
		/// The handler gets a panel object and its AnnouncementItem, whose InitItem lists a gacha
		/// pool's items with their chances.
		/// </summary>
		event Action<GameObject, AnnouncementItem> onSetAnnouncementPanel;
		event Action<string> onRefreshAvatar;
		event Action onRefreshScoreUp;
		void OnEsc();
		void SetActivity(bool creditUp, int rateUpAvatar, int rateUpTheme, string rateUpAvtName);
		void RefreshProgressBar(int total, int delta);
		string totalTicketNumTip { set; }
		int ticket_cost { get; set; }
		int specialTicketNum { get; set; }
		int currentSpecialTicket { get; set; }
		string ticket_cost_str { get; set; }
		int progressTotal { get; set; }
		int progressDelta { get; set; }
		int cost { get; set; }
		int originCost { get; set; }
		/// <summary>
		/// The sprite, name, count text and id have the same form as a GachaTicket's setters and
		/// id; a GachaTicket's click calls GachaView.OnStartSpecialTicket.
		/// </summary>
		void AddGachaTicket(string spriteName, string ticName, string num, int id);
		void UpdateTicketScrollView();
		void RefreshGachaEnd(bool isExist, IAvatarItem item, string itemName, bool isNewAvatar, int avatarID, string itemDesc, string newAvatarThemeName, Action doneCbk = null);
		void SetState(int state, System.Action doneAction = null);
		void RefreshCreditExchange(IAvatarItem[] items, bool isNewItem, bool isNewAvatar);
		/// <summary>
		/// These are what GachaItemTip's Set, SetScoreUp, SetAvatar and ShowArrow take; ShowArrow
		/// counts its index from 1.
		/// </summary>
		void ShowItemTip(int index, string itemName, string themeName, List<string> scoreUp, int avatar_id);
		void SetSellUp(bool all_out);
		void RefreshAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation);
		void RefreshScoreUp(List<int> oldlevel, List<int> newLevel);
		void RefreshAvatarScorePanel(bool isNewItem, bool isNewAvatar, bool isDelayShowExchange, bool isFullset);
		IAudioService audioService { get; set; }
	}
}
