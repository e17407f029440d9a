/*
 * Starts a headless context outside Unity's Awake: CreateContext builds it, then Start and
 * StartSync run back to back, in that order.
 */
namespace Alsanor.Hex4
{
	public abstract class HeadlessContextView : HeadlessMediatableView, IContextView
	{
		protected IHeadlessHex4Context _context;

		public void StartContext()
		{
			_context = CreateContext();
			_context.Start();
			_context.StartSync();
		}

		protected abstract IHeadlessHex4Context CreateContext();
	}
}
