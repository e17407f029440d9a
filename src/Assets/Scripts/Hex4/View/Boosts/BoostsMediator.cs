/*
 * Runs the boosts bar. On registration and on each refresh signal, the bar is shown only when the
 * current level's custom item list is non-empty, and the show-bar signal can override that.
 * Tapping a slot resolves that slot's skill and boost type. Only while input is being received,
 * the tap then either opens the confirmation bubble or pauses the game and opens the purchase view
 * with the boost and the tap position. The accept button is enabled only when the boost reports
 * its input complete.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class BoostsMediator : Mediator<IBoostsView>
	{
		#region injects

		[Inject]
		public IGamePhases phases { get; set;}
		
		[Inject]
		public IBoost boost { get; set;}
		
		[Inject]
		public IUser user { get; set; }
		
		[Inject]
		public ShowBoostBubbleSignal showBoostBubble { get; set; }
		
		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }
		
		[Inject]
		public IBoostPurchase boostPurchase { get; set; }
		
		[Inject]
		public PauseGameSignal pauseGame { get; set; }

		[Inject]
		public AdvanceTutorialSignal advanceTutorial { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ITutorial tutorial { get; set; }
		
		[Inject]
		public ShowBoostsBarSignal showBoostsBar { get; set; }
		
		[Inject]
		public ISkillDic skillDic { get; set; }
		
		[Inject]
		public ICustomLevelDic customLevelList { get; set; }
		
		[Inject]
		public InitGameViews initGameViews { get; set; }
		
		[Inject]
		public HideHitMessageSignal hideHitMessageSignal { get; set; }
		#endregion

		public override void OnRegister()
		{
			boost.onSelectionChange += OnSelectionChange;
			view.activateBoost += OnActivate;
			showBoostsBar.AddListener(OnShowBoostsBar);
			initGameViews.AddListener(OnFrefreshGameViews);
			OnFrefreshGameViews ();
			base.OnRegister();
		}

		void OnFrefreshGameViews()
		{
			bool visible = false;
			int levelIndex = levelList.currentLevelIndex;
			ICustomLevel customLevel = customLevelList.GetItemByLevel (levelIndex);
			if (customLevel != null)
			{
				List<Custem_Level_Item> levelItems = customLevel.stageItem;
				if (levelItems.Count>0)
				{
                   visible = true;	
				}
			}
			view.visible = visible;
		}

		void OnShowBoostsBar(bool visible)
		{
			view.visible = visible;
		}

		public override void OnRemove()
		{
			boost.onSelectionChange -= OnSelectionChange;
			view.activateBoost -= OnActivate;
			showBoostsBar.RemoveListener(OnShowBoostsBar);
			initGameViews.RemoveListener(OnFrefreshGameViews);
			base.OnRemove();
		}
		
		void OnSelectionChange()
		{
			view.ActivateAcceptButton(boost.isInputComplete);
		}
		
		void OnActivate(int x, int y, int type_index)
		{
			BoostType type = BoostType.None;
			
			int levelIndex = levelList.currentLevelIndex;
			ICustomLevel customLevel = customLevelList.GetItemByLevel (levelIndex);
			List<Custem_Level_Item> boosts = customLevel.stageItem;
			// type_index is one-based, like the buttons; a slot beyond the list does nothing, and
			// does not even hide the hit message.
			if (type_index > boosts.Count) {
				return;
			}

			ISkill skill;

			Custem_Level_Item item = boosts [type_index - 1];
			skill = skillDic.getSkillByID (item.item_id);
			type = (BoostType)skill.skill_type;
			
			if (phases.currentType == PhaseType.ReceivingInput)
			{
				var data = user.boosts[type];
				
				// Example: in a tutorial the bubble always opens. Otherwise, under the use limit
				// with an amount held, the bubble opens; without an amount, under or over the
				// limit, the purchase view opens; over the limit with an amount held, nothing
				// opens.
				if (tutorial.isActive)
				{
					showBoostBubble.Dispatch(true, type, skill);
					advanceTutorial.Dispatch();
				}
				else if (!data.IsExceedUseLimit())
				{
					if (data.HasAmount())
					{
						showBoostBubble.Dispatch(true, type, skill);
						advanceTutorial.Dispatch();
					}
					else
					{
						pauseGame.Dispatch();
						// The shared purchase model is filled before the view event fires, so
						// whatever opens on that event sees this boost and position.
						boostPurchase.type = type;
						boostPurchase.x = x;
						boostPurchase.y = y;
						boostPurchase.skill = skill;
						managedViewEvent.Dispatch("!ShowBoostPurchase");					
					}
				}
				else if (!data.HasAmount())
				{
					pauseGame.Dispatch();
					boostPurchase.type = type;
					boostPurchase.x = x;
					boostPurchase.y = y;
					boostPurchase.skill = skill;
					managedViewEvent.Dispatch("!ShowBoostPurchase");
				}
			}
			// Runs for every in-range tap, whatever the phase.
			hideHitMessageSignal.Dispatch ();
		}

		bool IsDisabled(BoostType type)
		{
			bool result = false;
			if (tutorial.isActive && tutorial.GetCurrentStep() != null)
			{
				string boostString = type + "Boost";
				result = tutorial.GetCurrentStep().disabledItems.Contains(boostString);
			}
			return result;
		}
	}
}
