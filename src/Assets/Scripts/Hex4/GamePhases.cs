/*
 * Keeps a table of phases keyed by phase type and tracks which one is current. Add replaces any
 * phase already stored under the same type. Enter stops the current phase, logs the change,
 * switches the type and then enters the new phase with its type. Update forwards to the current
 * phase on each call. The current phase is looked up in the table, so phases must be added before
 * Enter or Update.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	public class GamePhases : IGamePhases {

		[Inject]
		public IInjectionBinder injectionBinder { get; set;}

		public PhaseType currentType {get;private set;}
		
		public IPhase currentPhase { get { return _phases[currentType]; } }

		private IDictionary<PhaseType, IPhase> _phases = new Dictionary<PhaseType, IPhase>();

		public bool IsInit()
		{
			if(_phases.Count > 0)
			{
				return true;
			}
			return false;
		}

		public void Clear()
		{
			_phases.Clear();
			currentType = PhaseType.None;
		}
		
		public void Add(PhaseType type, IPhase phase)
		{
			_phases[type] = phase;
		}
		
		public void Enter(PhaseType type)
		{
			Stop();
			Log.Info("PHASE TRANSITION: "+currentType+" -> "+type);
			currentType = type;
			Start ();
		}
		
		void Stop()
		{
			if (currentPhase != null)
			{
				currentPhase.Stop();
			}
		}
		
		void Start()
		{
			currentPhase.Enter(currentType);
		}
		
		public void Update()
		{
			currentPhase.Update();
		}
	}
}
