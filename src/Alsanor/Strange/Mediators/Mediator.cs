namespace Alsanor.Strange.Mediators
{
	/// <summary>A mediator of a view of type T. Once registered it hands the views that its view sends up
	/// for mediation on to the MediateViewSignal, and it leaves the mediator cache when its view is
	/// cleaned up.</summary>
	public class Mediator<T> : IMediator where T : IMediatableView
	{
		[Inject]
		public IMediatorCache mediatorCache { get; set; }

		[Inject]
		public MediateViewSignal mediateView { get; set; }

		public T view { get; set; }

		public virtual void SetView(IMediatableView v)
		{
			view = (T)v;
		}

		public virtual void OnRegister()
		{
			view.mediate += Mediate;
			view.cleanUp += CleanUp;
		}

		public virtual void OnRemove()
		{
			view.mediate -= Mediate;
			view.cleanUp -= CleanUp;
		}

		protected virtual void Mediate(IMediatableView v)
		{
			mediateView.Dispatch(v);
		}

		protected virtual void CleanUp()
		{
			mediatorCache.Remove(this);
		}
	}
}
