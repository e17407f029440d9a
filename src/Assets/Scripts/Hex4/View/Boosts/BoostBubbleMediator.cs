/*
 * Drives the boost confirmation bubble. A show signal stores the skill, fills the bubble's text
 * and icon, activates the boost and sets the layout. The view's cancel and accept events and the
 * boost input signal then finish or abandon that boost. For the change-all-colour boost, accepting
 * or tapping locks the UI and board input for 2.5 seconds, plays an animation and runs the boost
 * work two seconds later on the main-thread queue; other boosts run at once. Each completed use
 * dispatches a tracking record for the stored skill.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class BoostBubbleMediator : Mediator<IBoostBubbleView>
	{
		#region injects

		[Inject]
		public ShowBoostBubbleSignal showBoostBubble { get; set; }
		
		[Inject]
		public IBoost boost { get; set; }
		
		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public EnterReceivingInputSignal enterReceivingInput { get; set; }
		
		[Inject]
		public ResetBoostSelectionSignal resetBoostSelection { get; set; }
	
		[Inject]
		public ITutorial tutorial { get; set; }
		
		[Inject]
		public AdvanceTutorialSignal advanceTutorial { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IObjectives objectives {get;set;}

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }

		[Inject]
		public ISkillDic skillDic { get; set; }

		[Inject]
		public PlayUIAnimationSignal playUIAnimationSignal  { get; set; }

		[Inject]
		public BoostInputSignal boostInputSignal { get; set; }
		
		[Inject]
		public IUser user { get; set;}
		
		#endregion

		[Inject]
		public TrackBoostSignalCrossContex trackBoostSignal { get; set; }

		[Inject]
		public LockBoardTapAndDrag lockBardTapAndDrag { get; set; }

		[Inject]
		public PrepareHintSignal prepareHint { get; set; }


		/// <summary>
		/// Skill from the last shown bubble; AddBoostTrack reads it and skips tracking while it is
		/// null.
		/// </summary>
		ISkill currentSkill{get;set;}

		public override void OnRegister()
		{
			showBoostBubble.AddListener(ShowBoostBubble);
			view.cancelBoost += OnCancel;
			view.acceptBoost += OnAccept;
			boostInputSignal.AddListener(OnBoostInput);
			base.OnRegister();
		}
		
		/// <summary>
		/// Hiding only clears visibility; the stored skill and the active boost stay as they were.
		/// </summary>
		void ShowBoostBubble(bool visible, BoostType type,ISkill skill)
		{
			view.visible = visible;
			if (visible)
			{
				ColorId color = ColorId.None;
				string colorString = string.Empty;
			
				currentSkill = skill;
				view.infoBubbleText = localizationService.GetText(skill.user_guide_key);
				view.iconName = skill.icon;
				
				boost.Activate(type);
				// Activate must run first so that boost.type and currentInfo describe the new
				// boost; the layout then gets whether board selections are required before
				// accepting, and whether the tutorial is inactive.
				view.SetLayout(boost.type, boost.currentInfo.requiredSelections > 0, !tutorial.isActive);
			}
		}

		public override void OnRemove()
		{
			showBoostBubble.RemoveListener(ShowBoostBubble);
			view.cancelBoost -= OnCancel;
			view.acceptBoost -= OnAccept;
			boostInputSignal.RemoveListener(OnBoostInput);
			base.OnRemove();
		}

		ColorId ReplaceColorIfNotPresentAndNeededAndOnBoard(BoostType type)
		{
			if (type == BoostType.ColorChanger)
			{
				ColorId currentColor = companion.currentColor;
				IDictionary<ColorId, int> colorCounts = GetColorCountsOnBoard();
				
				if (IsNeededInObjectives(currentColor))
				{
					return currentColor;
				}
				else
				{
					// if ok, next priority is needed colors in the objective
					foreach (KeyValuePair<ColorId, int> pair in colorCounts)
					{
						ColorId color = pair.Key;
						if (IsNeededInObjectives(color))
						{
							return color;
						}
					}
					
					// nope, lets try the current color
					if (colorCounts.ContainsKey(currentColor))
					{
						return currentColor;
					}
					else
					{
						// ok, let's take a color that is currently on the board
						foreach (KeyValuePair<ColorId, int> pair in colorCounts)
						{
							ColorId color = pair.Key;
							if (colorCounts.ContainsKey(color))
							{
								return color;
							}
						}
					}
				}
			}
			return companion.currentColor;
		}

		bool IsNeededInObjectives(ColorId colorId)
		{
			IList<ColorWinningCondition> conditions = level.colorWinningConditions;
			int objectivesCount = objectives.GetColorCount(colorId);
			foreach (ColorWinningCondition condition in conditions)
			{
				foreach (ColorId color in condition.colors)
				{
					if (color == colorId)
					{
						return condition.amount > objectivesCount;
					}
				}
			}
			return false;
		}
		
		IDictionary<ColorId, int> GetColorCountsOnBoard()
		{
			IDictionary<ColorId, int> counter = new Dictionary<ColorId, int>();
			for (int i = 0; i < board.count; i++)
			{
				Entitas.Entity item = board.GetItemAt(LayerId.Items, i);
				if (item.HasComponent(CId.ItemColor))
				{
					ColorId id = item.GetComponent<ItemColor>(CId.ItemColor).id;
					if (!counter.ContainsKey(id))
					{
						counter[id] = 0;
					}
					counter[id]++;
				}
			}
			return counter;
		}

		/// <summary>
		/// Resets companion targets and the boost selection, then re-enters the input phase and
		/// prepares a hint, in that order.
		/// </summary>
		void OnCancel()
		{
			resetCompanionTargets.Dispatch();
			resetBoostSelection.Dispatch();
			enterReceivingInput.Dispatch();
			prepareHint.Dispatch();
		}

		void AddBoostTrack()
		{
			if (currentSkill != null)
			{
				// The skill type number is cast to a boost type, and user.boosts must hold an
				// entry for it, or the dictionary lookup throws.
				BoostType type = (BoostType)currentSkill.skill_type;
				BoostData boostData = user.boosts[type];
				int levelState = boostData.amount;
				// The record always gives the action as use and the currency as diamonds, with the
				// skill's first cost as the price.
				TrackBoosts.TrackBoostData trackBoostModel = new TrackBoosts.TrackBoostData
				{
					action_made = "use",
					boost_name = type.ToString(),
					price = currentSkill.cost_1,
					currency_type = "diamonds",
				};
				trackBoostSignal.Dispatch(trackBoostModel);
			}
		}

		void OnAccept()
		{
			BoostType type = boost.type;
			if (type == BoostType.ChangeAllColor){
				NGUIMask.CurrentInstance.LockUI(2.5f);
				lockBardTapAndDrag.Dispatch(2.5f);
				playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_CHANGE_ALL_COLOR);
				Loom.QueueOnMainThread(() =>
				                       {
					AcceptBoost();
				}, 2);
			} else {
				AcceptBoost();
			}
		}

		/// <summary>
		/// A change-all-colour tap off the board is ignored entirely; the handler uses its boost
		/// parameter, not the injected property of the same name.
		/// </summary>
		void OnBoostInput(IBoost boost, int index, strange.extensions.signal.impl.Signal signal){
			BoostType type = boost.type;
			if (type == BoostType.ChangeAllColor)
			{
				if (board.IsOnBoard(index))
				{
					NGUIMask.CurrentInstance.LockUI(2.5f);
					lockBardTapAndDrag.Dispatch(2.5f);
					playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_CHANGE_ALL_COLOR);
					// Input handling, the caller's completion signal and tracking are delayed
					// together by two seconds, so they run inside the 2.5-second lock.
					Loom.QueueOnMainThread(() =>{
						boost.HandleInput(index);
						signal.Dispatch();
						AddBoostTrack();
					}, (float)(2));
				}
			} else {
				boost.HandleInput(index);
				signal.Dispatch();
				AddBoostTrack();
			}
		}

		/// <summary>
		/// Applies the boost, advances the tutorial, then records the use for tracking.
		/// </summary>
		void AcceptBoost(){
			boost.AcceptAction();
			advanceTutorial.Dispatch();
			AddBoostTrack();
		}
	}
}
