/*
 * Cover component naming the kind of factory it is, compared against the VIRAL and SPIDER strings.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class FactoryType : Hex4Component
    {
        public static string VIRAL = "viral";
        public static string SPIDER = "spider";

        public string type { get; set; }

        public override string ToString()
        {
            return string.Format("[FactoryType: {0}", type);
        }
    }
}
