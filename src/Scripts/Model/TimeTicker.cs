/*
 * Accumulates frame time: each Update stores the latest delta and adds it to the running total;
 * startTime is only set from outside.
 */
namespace Alsanor.Hex4
{
    public class TimeTicker : ITimeTicker
    {
        public float total { get; private set; }

        public float delta { get; private set; }

        public int startTime { get; set; }

        public void Update(float deltaTime)
        {
            this.delta = deltaTime;
            this.total += this.delta;
        }
    }
}
