/*
 * Starts a context when Unity wakes the view. Awake builds the context through GetContext, starts
 * it, runs StartSync and only then calls the ContextStarted hook. OnDestroy gives the context
 * OnRemove before the base teardown.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public abstract class ContextView : MediatableView, IContextView
	{
		protected IHex4Context _context;

		protected override void Awake()
		{
			StartContext();
			_context.StartSync();
			ContextStarted();
		}

		public void StartContext()
		{
			_context = GetContext();
			_context.Start();
		}

		public abstract IHex4Context GetContext();

		public virtual void ContextStarted()
		{
		}

		protected override void OnDestroy()
		{
			if (_context != null) _context.OnRemove();
			base.OnDestroy();
		}
	}
}
