/*
 * Plain mutable holder pairing a reward with its share state, a dirty flag and two counters.
 */
using UnityEngine;


namespace Alsanor.Hex4
{
    public class ShareAward
    {
        public enum State
        {
            Finish,
            Avilable,
            No,
            Done
        }
        public IReward award;

        public State state;

        public bool isDirty = false;

        public int num;
        public int leftNum;
    }
}
