/*
 * Binds one boost button to the boost assigned to its slot in the current level's custom item
 * list. Refreshing looks up the item at the view's one-based index, resolves its skill and boost
 * type, resets that boost's use count, and sets the icon, label and discount badge; a slot past
 * the end of the list locks the button. After that, boost update signals refresh the label, and a
 * frame poll refreshes the fill and the label. A discount signal toggles the badge only for the
 * matching skill id.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BoostButtonMediator : Mediator<IBoostButtonView>
	{
		[Inject]
		public IUser user { get; set;}
		
		[Inject]
		public UpdateBoostsUISignal update { get; set; }
		
		[Inject]
		public ITickService tickService {get;set;}
		
		[Inject]
		public ILevelList levelList {get;set;}
		
		[Inject]
		public ISkillDic skillDic {get;set;}
		
		[Inject]
		public ICustomLevelDic customLevelList {get;set;}

		[Inject]
		public ShowBoostButtonDiscountSignal showBoostDiscount { get; set; }
		
		[Inject]
		public InitGameViews initGameViews { get; set; }
		
		/// <summary>
		/// Stays None until a slot is bound; every handler returns early while it is None.
		/// </summary>
		BoostType boostType = BoostType.None;
		/// <summary>
		/// Frame countdown: the first poll runs on the second frame, and after that on every 21st
		/// frame.
		/// </summary>
		int checkFrq = 1;
		bool IsShowDiscount = false;
		int skillId = 0;
		
		public override void OnRegister()
		{
			update.AddListener(OnUpdateBoost);
			tickService.onFrameUpdate += this.OnFrameUpdate;
			showBoostDiscount.AddListener(ShowBoostDiscount);
			initGameViews.AddListener(OnEnableRefresh);
			OnEnableRefresh ();
			base.OnRegister();
		}
		
		public void OnEnableRefresh()
		{
			int index = view.index;

			int levelIndex = levelList.currentLevelIndex;
			ICustomLevel customLevel = customLevelList.GetItemByLevel (levelIndex);
			// With no custom level, the button keeps whatever state it already had.
			if (customLevel == null)
			{
				return;
			}

			List<Custem_Level_Item> boosts = customLevel.stageItem;
			if (index > boosts.Count)
			{
				view.unlocked = false;
			} 
			else 
			{
				// The index is one-based: index 1 reads the first list item.
				Custem_Level_Item boost = boosts [index -1];
				ISkill skill = skillDic.getSkillByID(boost.item_id);
				BoostType type = (BoostType)skill.skill_type;
				BoostData data = user.boosts[type];
				data.useAmount = 0;
				view.unlocked = true;

				boostType = type;
				UpdateLabel();
				view.SetIcon(skill.icon);
				IsShowDiscount  = skill.IsDiscount && (skill.discount_rate > 0);
				skillId = skill.id;
				view.showDiscount = IsShowDiscount;
				view.discountRate = skill.discount_rate + "%OFF";
			}
		}

		public override void OnRemove()
		{
			update.RemoveListener(OnUpdateBoost);
			tickService.onFrameUpdate -= this.OnFrameUpdate;
			showBoostDiscount.RemoveListener(ShowBoostDiscount);
			initGameViews.RemoveListener(OnEnableRefresh);
			base.OnRemove();
		}

		void ShowBoostDiscount(bool visible,int id)
		{
			if (id != skillId)
			{
				return;
			}
			view.showDiscount = visible && IsShowDiscount;
		}

		void OnFrameUpdate(float delta)
		{
			if (boostType == BoostType.None)
			{
				return;
			}
			if (checkFrq-- > 0)
			{
				return;
			}
			checkFrq = 20;
			BoostData  data = user.boosts[boostType];
			// The ratio is 1 when free uses exist, or when the use limit is not exceeded and an
			// amount is held; every other case gives 0.
			if (data.freeAmount > 0) {
				view.refillRatio = 1;
			} else if (!data.IsExceedUseLimit () && data.HasAmount ()) {
				view.refillRatio = 1;
			} else if (data.IsExceedUseLimit ()) {
				view.refillRatio = 0;
			} else {
				view.refillRatio = 0;
			}
			UpdateLabel();
		}
		
		void OnUpdateBoost(BoostType type)
		{
			if (boostType == BoostType.None)
			{
				return;
			}
			if (boostType == type)
			{
				UpdateLabel();
			}
		}
		
		void UpdateLabel()
		{
			if (boostType == BoostType.None)
			{
				return;
			}
			BoostData data = null;
			string label = "+";
			bool showLabel = false;
			user.boosts.TryGetValue(boostType, out data);
			// Example: an amount of 3 with no free uses shows 3; any free uses override that with
			// Free; with neither, the plus label is hidden.
			if (data != null && data.amount > 0)
			{
				label = "" + data.amount;
				showLabel = true;
			} 
			if(data != null && data.freeAmount > 0)
			{
				label = "Free";
				showLabel = true;
			}

			view.showAmount = showLabel;
			view.label = label;
		}
	}
}
