/*
 * Holds ordered tutorial steps from the "steps" array and a cursor where -1 means not yet started.
 * IncrementStep advances the cursor and reports whether it still points at a step, and
 * GetCurrentStep returns null outside that range. isActive is true while steps exist and the
 * cursor is before or on a step, and IsTutorialEnd becomes true once the cursor passes the last
 * step.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Tutorial : IUpdateable, ITutorial
	{
		/// <summary>
		/// Starts at the int default 0 until Reset or Update sets it to -1.
		/// </summary>
		private int _stepIndex;
		private List<TutorialStep> _steps = new List<TutorialStep> ();

		public Tutorial ()
		{

		}

		#region ITutorial implementation

		public bool isActive {
			get {
				// Example with three steps: cursor -1 through 2 is active and 3 is not.
				return hasSteps ? (GetCurrentStep () != null || _stepIndex == -1) : false;
			}
		}

		public bool hasSteps {
			get {
				return _steps.Count > 0;
			}
		}

		public int stepIndex {
			get {
				return _stepIndex;
			}	
		}

		public int currentMoveNum { get; set; }

		public bool touchToContinue {
			get {
				TutorialStep step = GetCurrentStep ();

				if (step != null) {
					return step.touchToContinue;
				}

				return false;
			}
		}

		#endregion

		#region IUpdateable implementation

		public void Update (JSONNode data)
		{
			// Reloading steps also rewinds the cursor to the not-started position.
			Reset ();

			_steps.Clear ();
			IList<JSONNode> collection = data.GetCollection ("steps", null);

			foreach (JSONNode item in collection) {
				TutorialStep contentObject = new TutorialStep ();
				contentObject.Update (item);
				_steps.Add (contentObject);
			}
		}

		#endregion

		public bool IncrementStep ()
		{
			_stepIndex++;
			// Example with three steps: advancing from 2 to 3 returns false.
			return _stepIndex < _steps.Count;
		}

		public TutorialStep GetCurrentStep ()
		{
			TutorialStep step = null;

			if (hasSteps && _stepIndex > -1 && _stepIndex < _steps.Count) {
				step = _steps [_stepIndex];
			}

			return step;
		}

		public void Reset ()
		{
			_stepIndex = -1;
		}

        /// <summary>
        /// 判断教程是否结束
        /// </summary>
        /// <returns></returns>
        public bool IsTutorialEnd() {
            if (this._stepIndex >= _steps.Count)
            {
                return true;
            }
            return false;
        }
    }
}
