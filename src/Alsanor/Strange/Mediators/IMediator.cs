namespace Alsanor.Strange.Mediators
{
	/// <summary>Takes care of one view: MediateView injects it, hands it its view, then registers it;
	/// the mediator cache removes it when the view is cleaned up.</summary>
	public interface IMediator
	{
		void SetView(IMediatableView view);
		/// <summary>
		/// Called after SetView, so the view is already available here.
		/// </summary>
		void OnRegister();
		void OnRemove();
	}
}
