using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	// the headless game has no board view: each item gets a view that shows nothing, where the board's
	// mediator would give it one from the item's prefab
	public class InitHeadlessViews : Command
	{
		[Inject]
		public AddViewComponentSignal addViewComponent { get; set; }

		public override void Execute ()
		{
			addViewComponent.AddListener (AddViewComponent);
		}

		private void AddViewComponent (ViewComponent comp, string id)
		{
			comp.view = new HeadlessComponentView ();
		}
	}
}
