/*
 * Keeps the editor level list view in step with ILevelList and the editor's selectedIndex. Each
 * view event (select, delete, new, clone, move, go to, bulk trigger) changes the levels or the
 * selection. Most handlers then rebuild the view through ShowList, which clears it, clamps the
 * selection, renumbers the levels and adds every row again. A second click on the selected row
 * starts that level.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class LevelListMediator : ManagedMediator<ILevelListView> {

		[Inject] public ILevelList			levels		 			{ get; set; }
		[Inject] public ILevelEditor		editor		 			{ get; set; }
		[Inject] public AddNewLevelSignal	addNewLevel	 			{ get; set; }
		[Inject] public CloneLevelSignal	cloneLevel	 			{ get; set; }
		[Inject] public WriteLevelsToDiskSignal	writeLevelsToDisk	{ get; set; }
		[Inject] public EditorModeChangedSignal	levelEditorStart	{ get; set; }
		[Inject] public ISettings			settings				{ get; set; }
		[Inject] public IGameConfig			gameConfig				{ get; set; }
		[Inject] public IColors				colors					{ get; set; }

		protected override void WireUp () {
			view.onSelected += OnSelected;
			view.onDelete += OnDelete; 
			view.onNew += OnNew;
			view.onClone += OnClone;
			view.onUp += OnUp;
			view.onDown += OnDown;
			view.onTriggerLevelAction += OnCustomTrigger;
			view.onGoTo += OnGoto;
		}

		protected override void TearDown () {
			view.onSelected -= OnSelected;
			view.onDelete -= OnDelete;
			view.onNew -= OnNew;
			view.onClone -= OnClone;
			view.onUp -= OnUp;
			view.onDown -= OnDown;
			view.onTriggerLevelAction -= OnCustomTrigger;
			view.onGoTo -= OnGoto;
		}
		
		public override void RefreshView () {
			ShowList();
		}

		private void OnCustomTrigger () {
			IList<ILevel> levelList = levels.levels;
			foreach (var l in levelList) {
				// On every level, the explicit objectives for five item types are updated, then
				// all levels are written to disk once.
				UpdateItemObjectiveSettings.UpdateExplicitObjective(l, ItemTypeId.Layered, 		"items", 		"=", false);
				UpdateItemObjectiveSettings.UpdateExplicitObjective(l, ItemTypeId.Caged, 		"covers", 		"#", false);
				UpdateItemObjectiveSettings.UpdateExplicitObjective(l, ItemTypeId.Tape, 		"covers", 		"J", false);
				UpdateItemObjectiveSettings.UpdateExplicitObjective(l, ItemTypeId.Creator, 		"fields", 		"C", false);
				UpdateItemObjectiveSettings.UpdateExplicitObjective(l, ItemTypeId.BackgroundField,"fields", 	"X", true);
			}
			Log.Info(levelList.Count+" Levels got Updated !");
			writeLevelsToDisk.Dispatch();
		}

		private void ShowList () {
			view.CleanUp();
			IList<ILevel> levelList = levels.levels;
			// The selection is clamped to the last row. An empty list gives -1, so no row is
			// highlighted.
			editor.selectedIndex = Math.Min(levelList.Count - 1, editor.selectedIndex);
			for (int i = 0, cnt = levelList.Count; i < cnt; i++) {
				ILevel level = levelList[i];
				// Level numbers below 1000 follow the list position, while 1000 and above are
				// kept. For example, the third row with levelNum 7 becomes 3, and a row with 1005
				// stays 1005.
				if(level.levelNum < 1000){
					level.levelNum = i + 1;
				}
				view.AddItem(i, level.name, level.levelNum);
			}
			if (editor.selectedIndex >= 0) {
				view.SetSelectedItem(editor.selectedIndex, true);
			}
		}

		private void OnSelected (int index) {
			if (index == editor.selectedIndex) {
				// Second click on same level: start it!
				ILevel level = levels.levels[index];
				// The level to start comes from levelNum minus 1, not the row index, so a kept
				// number of 1005 gives index 1004.
				levels.currentLevelIndex = level.levelNum - 1;
				managedViewEvent.Dispatch("!StartLevel");
			} else {
				// First click on a level: select it!
				if (editor.selectedIndex >= 0) {
					view.SetSelectedItem(editor.selectedIndex, false);
				}
				editor.selectedIndex = index;
				view.SetSelectedItem(editor.selectedIndex, true);
			}
		}

		private void OnDelete () {
			levels.Delete(editor.selectedIndex);
			ShowList();
		}

		private void OnNew () {
			// The new level is numbered one past the selected level, or 1 with no selection. Its
			// row index is then found with IndexOf after SetLevel.
			ILevel current = editor.selectedIndex >= 0 ? levels.levels[editor.selectedIndex] : null;
			Level level = new Level(settings, gameConfig, colors);
			level.id		= CreateNewLevelId();
			level.levelNum	= current != null ? current.levelNum + 1 : 1;
			levels.SetLevel(level);
			int newIndex	= levels.levels.IndexOf(level);
			editor.selectedIndex = newIndex;
			
			ShowList();
		}

		private void OnClone () {
			cloneLevel.Dispatch(editor.selectedIndex);
			ShowList();
		}

		protected string CreateNewLevelId () {
			List<string> existingIds = new List<string>();
			for (int i = 0, cnt = levels.levels.Count; i < cnt; i++) {
				var level = levels.levels[i];
				existingIds.Add(level.id);
			}

			string newId = string.Empty;
			// A new GUID in "N" format (32 hex digits, no hyphens) is drawn until it matches no
			// existing level id.
			do {
				newId = Guid.NewGuid().ToString("N");
			} while (existingIds.Contains(newId));
			return newId;
		}

		private void OnUp () {
			MoveLevel(-1);
		}

		private void OnDown () {
			MoveLevel(1);
		}
		
		private void MoveLevel (int dir) {
			// MoveBy returns the moved level's new index, so the selection follows it.
			editor.selectedIndex = levels.MoveBy(editor.selectedIndex, dir);
			ShowList();
		}
		
		private void OnGoto(int level){
			// Numbers of 10 or less are ignored. Otherwise the first row whose levelNum matches is
			// highlighted and selected, and nothing happens when no row matches.
			if(level <= 10){
				return;
			}
			int index = -1;
			for (int i = 0; i < levels.levels.Count; i++) {
				ILevel l = levels.levels[i];
				if(l.levelNum == level){
					index = i;
					break;
				}
			}
			if(index >= 0 && index < levels.levels.Count){
				view.SetSelectedItem(index, true);
				editor.selectedIndex = index;
			}
		}
	}
}
