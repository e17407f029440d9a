/*
 * One merge step pairs a time with a type id.
 */
namespace Alsanor.Hex4
{
    public class MergeStep
    {
        public float time;
        public string typeId;
    }
}
