/*
 * Keeps an entity's timed merge steps in a list, with a cursor that moves forward one step at a
 * time.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class DelayedMerging : Hex4Component
    {
        public int currentStepIndex; //focus is on this one
        public float currentTime; //hack to allow order with other delaybased components
        public IList<MergeStep> steps = new List<MergeStep>();

        public MergeStep currentStep
        {
            get
            {
                // Null once the cursor is past the end; with two steps, index 2 gives null.
                return (currentStepIndex >= steps.Count) ? null : steps[currentStepIndex];
            }
        }

        public void AddStep(float time, string typeId)
        {
            steps.Add(new MergeStep { time = time, typeId = typeId });
        }

        /// <summary>
        /// Advances first and then returns the new current step, which is null after the last one.
        /// </summary>
        public MergeStep AdvanceToNextStep()
        {
            currentStepIndex++;
            return currentStep;
        }
    }
}
