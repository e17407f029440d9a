namespace Alsanor.Hex4
{
    // The two board indices of a drag: where it started and where it is now.
    public class PairData
    {
        public PairData(int originIndex, int targetIndex)
        {
            this.originIndex = originIndex;
            this.targetIndex = targetIndex;
        }

        public int originIndex { get; private set; }

        public int targetIndex { get; private set; }
    }
}
