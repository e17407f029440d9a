/*
 * Connects the brush-selection view to the level editor. WireUp and TearDown add and remove the
 * close and select handlers, and RefreshView sends each editor brush category's sprite along with
 * its position. A selection sets the editor's category, moves its brush index to that category's
 * startIndex, and then dispatches the screen-scoped close event.
 */
namespace Alsanor.Hex4 {

    class SelectBrushMediator : ManagedMediator<ISelectBrushView> {
		bool _isInitialized = false;

		public SelectBrushMediator() {
		}

		[Inject]
		public ILevelEditor editor {
			get;
			set;
		}

		protected override void WireUp() {
			view.onClose += OnClose;
			view.onSelect += OnSelect;
		}

		void SetBrushCategories() {
			var categories = editor.brushCategories;
			for (int i = 0; i < categories.Count; i++) {
				var spriteId = categories [i].spriteId;
				view.AddBrush (i, spriteId);
			}
		}

		protected override void TearDown() {
			view.onClose -= OnClose;
			view.onSelect -= OnSelect;
		}

		public override void RefreshView() {
			SetBrushCategories();
		}

		void OnClose() {
			managedViewEvent.Dispatch(_screenId + "!CloseBrushSelector");
		}

		void OnSelect(int index) {
			editor.categoryIndex = index;
			editor.brushIndex = editor.brushCategory.startIndex;
			OnClose();
		}
	}
}
