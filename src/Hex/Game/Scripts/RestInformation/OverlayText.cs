/*
 * Holds one overlay message with its hint type. A new message is kept only when its type ranks at
 * least as high as the current one.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class OverlayText : IOverlayText
    {
        public OverlayText()
        {
        }

        public HintMessageType type { get; private set; }
        public string text { get; private set; }

        public void Set(HintMessageType newType, string newText)
        {
            // Enum values are compared, so a lower type is ignored and an equal type replaces the
            // text.
            if (newType >= type)
            {
                type = newType;
                text = newText;
                return;
            }
        }

        [PostConstruct]
        public void PostReset()
        {
            type = HintMessageType.None;
            text = string.Empty;
        }


        /// <summary>
        /// Only the type goes back to None and the text stays, so the next Set of any type replaces
        /// it.
        /// </summary>
        public void Reset()
        {
            type = HintMessageType.None;
        }
    }
}
