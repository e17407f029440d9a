/*
 * Minimal IMediatableView for running without rendering: it reports its own runtime type, hands
 * out new headless views as sub-views and does nothing on Init and Remove; this class never raises
 * its mediate or cleanUp events.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class HeadlessMediatableView : Alsanor.Strange.Mediators.IMediatableView
	{
		#region IMediatableView implementation

		public event Action<IMediatableView> mediate;
		public event Action cleanUp;

		public string viewId {
			get {
				throw new NotImplementedException ();
			}
			set {
				throw new NotImplementedException ();
			}
		}

		public Type GetViewType ()
		{
			return this.GetType ();
		}

		public void RemoveSubView (string path)
		{
			throw new NotImplementedException ();
		}

		public void RemoveAllSubViews ()
		{
			throw new NotImplementedException ();
		}

		public void Mediate (IMediatableView view)
		{
			throw new NotImplementedException ();
		}

		public string prefabId { get; set; }

		/// <summary>
		/// prefabId is ignored; each call returns a new instance, so sub-views never share state.
		/// </summary>
		public IMediatableView CreateSubView (string prefabId)
		{
			return new HeadlessMediatableView ();
		}

		#endregion

		public void Init ()
		{
			//noop
		}

		public void Remove ()
		{
			//noop
		}
	}}
