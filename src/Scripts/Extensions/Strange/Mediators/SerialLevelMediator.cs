/*
 * Drives the serial level entry screen. On refresh it picks a cover named after the series'
 * 1-based level numbers. A state value of 0 is shown as all cleared. Any other value is used as
 * the level to play: it sets it as the current level and announces the change. Start opens the
 * serial pre-start view only for a valid serial level. Cancel reports a screen-scoped cancel.
 */
using UnityEngine;
namespace Alsanor.Hex4
{
	public class SerialLevelMediator : ManagedMediator<ISerialLevelView>
	{
		[Inject]
		public IUser user
		{
			get;
			set;
		}
		
		[Inject]
		public ILevelList levelList
		{
			get;
			set;
		}
		
		[Inject]
		public CurrentLevelIndexChangedSignal currentLevelIndexChanged
		{
			get;
			set;
		}
		
		[Inject]
		public IUIState uiState
		{
			get;
			set;
		}
		
		
		protected override void WireUp()
		{
			this.view.onStart += StartGame;
			this.view.onCancel += Cancel;
		}
		
		protected override void TearDown()
		{
			this.view.onStart -= StartGame;
			this.view.onCancel -= Cancel;
		}

		public override void RefreshView ()
		{
			base.RefreshView();
			
			var maxCompletedIndex = uiState.serialLevel.GetSerialLevelState(levelList.serialLevelLevels);
			var indiceStr = string.Empty;
			// Concatenates 1-based level numbers, so levels [4, 5, 6] give "567".
			for (int i = 0; i < levelList.serialLevelLevels.Count; i++)
			{
				indiceStr = indiceStr + (levelList.serialLevelLevels[i] + 1);
			}
			// 0 is treated as all cleared. That state uses the "b" cover and a level index equal
			// to the series length, and leaves the current level untouched.
			if (maxCompletedIndex == 0)
			{
				var tex = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("SerialLevelCover/" + indiceStr + "b");
				this.view.coverTex = tex;
				this.view.levelIndex = levelList.serialLevelLevels.Count;
				this.view.isAllClear = true;
			}
			else
			{
				var tex = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("SerialLevelCover/" + indiceStr + "a");
				this.view.coverTex = tex;
				// This is the position of that level within the series, not the level index
				// itself. A value not in the list gives -1.
				this.view.levelIndex = levelList.serialLevelLevels.IndexOf(maxCompletedIndex);
				this.view.isAllClear = false;
				// Setting the current level here means Start and the pre-start view use the level
				// chosen by this refresh.
				levelList.currentLevelIndex = maxCompletedIndex;
				currentLevelIndexChanged.Dispatch();
			}
			
			view.Refresh();
		}
		
		private void StartGame()
		{
			audioService.Play(AudioId.NeutralButton, true);
			// The unbraced if covers only the dispatch, so the button sound always plays but a
			// non-serial or zero index opens nothing.
			if (levelList.currentLevelIndex > 0 && LevelType.IsSerialLevel(levelList.currentLevelIndex))
			managedViewEvent.Dispatch("!ShowSerialLevelPreStart");
		}
		
		private void Cancel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!Cancel");
		}
	}
}
