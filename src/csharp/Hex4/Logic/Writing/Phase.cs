/*
 * Runs an ordered list of systems on each update while started, and finishes once every system
 * reports empty. Finishing takes two updates: the update that runs the systems and finds them all
 * empty sets a flag, and the next update calls Finish instead of running them. Hex4Phase turns
 * Finish into an onFinish dispatch when a handler is set.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class Hex4Phase : Phase
	{
		public Signal onFinish 			{ get; set; }

		public override void Finish()
		{					
			if(onFinish != null)
				onFinish.Dispatch();
		}
	}

    public class Phase : IPhase
    {
		/// <summary>
		/// Systems run in insertion order; Add and Remove return the phase so calls can be chained.
		/// </summary>
		protected LinkedList<IHex4System> _systems = new LinkedList<IHex4System>();		
		protected bool _shouldFinish = false;

    	public bool isRunning { get; private set; }

        public IPhase Add(IHex4System system)
        {
            _systems.AddLast(system);
            return this;
        }

        public IPhase Remove(IHex4System system)
        {
            _systems.Remove(system);
            return this;
        }

        private static PhaseType typeName;

        public virtual void Enter(PhaseType type)
        {
            typeName = type;

            Start();
        }

        public virtual void Start()
        {
        	isRunning = true;
        }

        public virtual void Update()
        {
            if(isRunning)
				Run ();
        }

        protected virtual void Run()
        {
            if (_shouldFinish)
            {
                _shouldFinish = false;
                // Finish does not clear isRunning, so unless Stop is called, the next Update runs
                // the systems again.
                Finish();
            }
            else
            {
                foreach (var system in _systems)
                    system.Execute();
                
                // The count check keeps a phase with no systems from finishing, since IsEmpty is
                // true for an empty list.
                if (_systems.Count > 0 && IsEmpty())
                    _shouldFinish = true;
            }
        }

        public virtual void Stop()
        {
            isRunning = false;
        }

        public virtual void Finish()
        {
        }

		protected bool IsEmpty()
		{
			bool result = true;
			// Stops at the first system that is not empty, so a single busy system keeps the phase
			// going.
			foreach (var system in _systems)
			{
				if(!system.isEmpty)
				{
					result = false;	
					break;
				}
			}
			return result;
		}


    }

}
