/*
 * Holds a movement as an ordered list of steps with a cursor, currentStepIndex, that callers
 * advance. The accessors around the cursor return null instead of throwing when it sits past
 * either end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    class MovePath : Hex4Component
    {
        public float currentTime = 0F;
        public int currentStepIndex = 0;

        /// <summary>
        /// Setting delay, even to zero, marks hasDelay true, and nothing here clears it again.
        /// </summary>
        float _delay = 0f;
        bool _hasDelay = false;
        public float delay {
            get { 
                return _delay;
            }
            set {
                _delay = value;
                _hasDelay = true;
            }
        }
        public bool hasDelay {
            get {
                return _hasDelay;
            }
        }

        public IList<MoveStep> steps = new List<MoveStep>();

        public bool hasSteps { get { return steps.Count > 0; }}
        public MoveStep currentStep {
            get {
                // Returns null once the cursor has passed the last step, for example index 3 with
                // three steps.
                return currentStepIndex >= steps.Count ? null : steps[currentStepIndex];
            }
        }
        public MoveStep previousStep {
            get {
                var index = currentStepIndex - 1;
                var valid = index >= 0 && index < steps.Count;
                return !valid ? null : steps[index];
            }
        }
        public MoveStep nextStep {
            get {
                // Returns null when the cursor is on the last step or beyond it.
                var valid = currentStepIndex < steps.Count - 1;
                return !valid ? null : steps[currentStepIndex + 1];
            }
        }
        public MoveStep lastStep {
            get {
                return steps.Count <= 0 ? null : steps[steps.Count - 1];
            }
        }

        /// <summary>
        /// Moves the cursor forward and returns the new step, or null after the last one.
        /// </summary>
        public MoveStep AdvanceToNextStep() {
            currentStepIndex += 1;
            return currentStep;
        }
        
        /// <summary>
        /// Removes wait steps from the end backwards until it reaches a non-wait step. A list of
        /// only wait steps ends empty, and wait steps in the middle stay.
        /// </summary>
        public void TrimWaitingStepsAtEnd()
        {
            for (int i = steps.Count - 1; i >= 0; i--) {
                if (steps[i].isWaitStep) {
                    steps.RemoveAt(i);
                }
                else {
                    break;
                }
            }
        }
        
        public void AddStep(Vector2 targetPosition, float targetTime, int direction, bool isWaitStep = false) {
            var step = new MoveStep() {
                targetPosition = targetPosition,
                targetTime = targetTime,
                direction = direction,
                isWaitStep = isWaitStep
            };
            steps.Add(step);
        }
    }

    class MoveStep
    {
        public Vector2 targetPosition;
        public float targetTime;
        public int direction;
        public bool isWaitStep = false;
    }
}
