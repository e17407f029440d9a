/*
 * Connects the editor HUD view to the level editor model. WireUp subscribes to the view's button
 * and key events and to frame ticks, passes the category keys to the view, calls
 * SetUserPreferences(false, false) on the audio service and shows the view; TearDown unsubscribes
 * and dispatches editor input as off. RefreshView hides the view and sets a time half a second
 * ahead, and OnFrameUpdate turns editor input back on and shows the view once that time passes.
 * Brush and category handlers change levelEditor.brushIndex and categoryIndex, then send the
 * chosen sprite id to the view. Play and Close dispatch the save, objective and remove-game
 * signals, then a named view event.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// EditorHUD mediator.
	/// </summary>
	public class EditorHUDMediator : ManagedMediator<IEditorHUDView> {

		[Inject] public IAudioService				audioService				{ get; set; }
		[Inject] public ActivateEditorInputSignal	activateEditorInput			{ get; set; }
		[Inject] public ITickService				tickService					{ get; set; }
		[Inject] public ILevelEditor				levelEditor					{ get; set; }
		[Inject] public RemoveGameSignal			removeGame					{ get; set; }
		[Inject] public ILevelList					levelList					{ get; set; }
		[Inject] public WriteLevelsToDiskSignal		writeLevelsToDisk			{ get; set; }
		[Inject] public SaveLevelSettingsSignal		saveLevelSettingsSignal		{ get; set; }
		[Inject] public UpdateItemObjectiveSettingsSignal	updateItemObjectives	{ get; set; }
		[Inject] public IConfigService				configService				{ get; set; }
		[Inject] public ManagedViewEventSignal		managedViewEvent			{ get; set; }
		[Inject] public RefreshFromConfigSignal		refreshConfig				{ get; set; }

		/// <summary>
		/// float.MaxValue means no reactivation is pending, because Time.time never exceeds it in
		/// OnFrameUpdate.
		/// </summary>
		private float				_activateTime				= float.MaxValue;

		protected override void WireUp () {
			view.onSelectBrush += SelectBrush;
			view.onPlay += Play;
			view.onClose += Close;
			view.onAdd += OnAdd;
			view.onSubtract += OnSubtract;
			view.onCycleBrush += CycleBrush;
			view.onCycleCategory += CycleCategory;
			view.onSetBrush += OnSetBrush;
			view.onSetCategory += OnSetCategory;
			
			tickService.onFrameUpdate += OnFrameUpdate;

			view.categoryKeys = levelEditor.GetCategoryKeys();
			audioService.SetUserPreferences(false, false);
			view.isVisible = true;
		}

		protected override void TearDown () {
			view.onSelectBrush -= SelectBrush;
			view.onPlay -= Play;
			view.onClose -= Close;
			view.onAdd -= OnAdd;
			view.onSubtract -= OnSubtract;
			view.onCycleBrush -= CycleBrush;
			view.onCycleCategory -= CycleCategory;
			view.onSetBrush -= OnSetBrush;
			view.onSetCategory -= OnSetCategory;
			
			tickService.onFrameUpdate -= OnFrameUpdate;
			activateEditorInput.Dispatch(false);
		}
		
		public override void RefreshView () {
			// The editor-only sprite id is preferred, and the regular spriteId is used when it is
			// null or empty; the brush handlers below resolve it the same way.
			string spriteId = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId)? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId;
			view.SetBrush(spriteId);
			view.isVisible = false;
			// For example, a refresh at Time.time 10.0 sets 10.5, so the first frame after 10.5
			// re-enables input and shows the view.
			_activateTime = Time.time + 0.5f;
			// A step of 0 wraps an out-of-range brushIndex back into range without moving a valid
			// one.
			CycleBrush(0);
		}

		private void Play () {
			levelEditor.isActive	= false;
			// Before the game is removed, level settings are saved and item objectives updated,
			// then the restart event for the current level's type is sent.
			saveLevelSettingsSignal.Dispatch();
			updateItemObjectives.Dispatch();
			removeGame.Dispatch();
			managedViewEvent.Dispatch("!RestartCleanup");
			LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			if(levelType == LevelType.TypeID.Mini){
				managedViewEvent.Dispatch("!MiniRestart");
			}
			else{
				managedViewEvent.Dispatch("!Restart");
			}
		}

		private void SelectBrush () {
			managedViewEvent.Dispatch("!SelectBrush");
		}

		/// <summary>
		/// Both branches refresh the config, but only saveChanges also saves settings, updates
		/// objectives and writes levels to disk; the game is removed and the editor closed either
		/// way.
		/// </summary>
		private void Close(bool saveChanges) {
			if (saveChanges) {
				saveLevelSettingsSignal.Dispatch();
				updateItemObjectives.Dispatch();
				writeLevelsToDisk.Dispatch();
				refreshConfig.Dispatch();
			} else {
				refreshConfig.Dispatch();
			}
			removeGame.Dispatch();
			managedViewEvent.Dispatch("!CloseEditor");
		}

		private void OnAdd () {
			CycleBrush(1);
		}

		private void OnSubtract () {
			CycleBrush(-1);
		}

		private void OnFrameUpdate (float time) {
			// we wait a bit to give the input system time to recover
			if (Time.time > _activateTime) {
				activateEditorInput.Dispatch(true);
				view.isVisible = true;
				// Resetting the time makes the reactivation fire only once per RefreshView.
				_activateTime = float.MaxValue;
			}
		}
		
		private void CycleBrush (int dir) {
			// brushes are locked to the brush category, so we need to clamp the index between categories
			BrushCategory brushes = levelEditor.brushCategory;
			// brushCount is the last valid index, not the count. With 4 types it is 3, so index 3
			// plus 1 wraps to 0 and 0 minus 1 wraps to 3.
			int brushCount = brushes.types.Length - 1;
			levelEditor.brushIndex += dir;
			if (levelEditor.brushIndex < 0) {
				levelEditor.brushIndex = brushCount;
			} else if (levelEditor.brushIndex > brushCount) {
				levelEditor.brushIndex = 0;
			}
			string spriteId = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId)? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId;
			view.SetBrush(spriteId);
		}

		private void OnSetBrush (int value) {
			// brushes are locked to the brush category, so we need to clamp the index between categories
			BrushCategory brushes = levelEditor.brushCategory;
			int brushCount = brushes.types.Length - 1;
			// Unlike CycleBrush, a direct pick clamps instead of wrapping: with 4 types, key 9
			// gives index 3.
			levelEditor.brushIndex = Mathf.Clamp(value, 0, brushCount);
			string spriteId = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId)? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId;
			view.SetBrush(spriteId);
		}

		private void CycleCategory (int dir) {
			int maxIndex = levelEditor.brushCategories.Count - 1;
			// Categories clamp at both ends, so stepping up from the first category stays at 0.
			levelEditor.categoryIndex = Mathf.Clamp(levelEditor.categoryIndex + dir, 0, maxIndex);
			// categories need not be the same length so we reset the brushIndex to the start of the category
			levelEditor.brushIndex = levelEditor.brushCategory.startIndex;
			string spriteId = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId)? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId;
			view.SetBrush(spriteId);
		}

		private void OnSetCategory (int index) {
			// Pressing the key of the category already selected advances the brush by one with
			// wraparound. A different category resets brushIndex to its startIndex, and
			// CycleBrush(0) then wraps it into range.
			if(index != levelEditor.categoryIndex){
				int maxIndex = levelEditor.brushCategories.Count - 1;
				levelEditor.categoryIndex = Mathf.Clamp(index, 0, maxIndex);
				// categories need not be the same length so we reset the brushIndex to the start of the category
				levelEditor.brushIndex = levelEditor.brushCategory.startIndex;
				CycleBrush(0);
			} else{
				CycleBrush(1);
			}
		}
	}
}
