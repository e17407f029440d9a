/*
 * Runs the popup shown when a new puzzle picture is won. On refresh, it picks the button layout,
 * shows the new picture and plays a sound. Confirm quits the game towards the event puzzle screen
 * for event levels, or the regular puzzle screen otherwise. Cancel closes through a cancel event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
	public class GetNewPuzzleMediator : ManagedMediator<IGetNewPuzzleView>
	{
		#region 注入接口列表
		[Inject]
		public IUser user {get;set;}

		[Inject]
		public QuitGameSignal quitGameSignal {get; set;}

		[Inject]
		public ISettings settings {get;set;}

		[Inject]
		public ILevelList levelList {get;set;}

        [Inject]
        public IActivityConfig activityConfig{get;set;}
		#endregion
		protected override void WireUp()
		{
			this.view.onCancel += this.OnCancel;
			this.view.onConfirm += this.OnConfirm;
		}

		protected override void TearDown()
		{
			this.view.onCancel -= this.OnCancel;
			this.view.onConfirm -= this.OnConfirm;
		}

		public override void RefreshView()
		{
            // Passes true in two cases. The first is when the current level equals
            // EVENT_AREAR_MAX_LEVEL and the FirstEventClear flag for this event map is still 0.
            // The second is when the next level equals the user's max level and that level is
            // listed in forceToNextLevel. && binds tighter than ||, so the two cases are separate.
            this.view.SetButtonType(levelList.currentLevelIndex == LevelType.EVENT_AREAR_MAX_LEVEL && PlayerPrefs.GetInt("FirstEventClear" + this.activityConfig.eventMapId, 0) == 0 || ((this.levelList.currentLevelIndex + 1 == this.user.maxLevelIndex) && this.settings.forceToNextLevel.Contains(this.user.maxLevelIndex)));
            this.view.Refresh();
            this.view.SetNewPic(this.user.newPicId);
			audioService.Play(AudioId.GachaResult, true);
		}

		void OnConfirm()
		{
            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
                this.quitGameSignal.Dispatch("!ShowEventPuzzle");
            }
            else
            {
                this.quitGameSignal.Dispatch("!ShowPuzzle");
            }
			audioService.Play(AudioId.NeutralButton, true);
		}

		void OnCancel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			this.managedViewEvent.Dispatch("!Cancel");
		}
	}
}
