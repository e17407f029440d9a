/*
 * Component holding an accumulated damage amount on a boss or treasure-box entity.
 */
namespace Alsanor.Hex4
{
    public class BossDamage : Hex4Component
    {
        public int amount;
    }
}
