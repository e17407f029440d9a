/*
 * The dissolve boost for dirt: every Dirt item is hit.
 */
namespace Alsanor.Hex4
{
    public class BoostDissolveDirtCompanion : BoostDissolveCompanion
    {
        protected override ItemTypeId dissolvedType {
            get { return ItemTypeId.Dirt; }
        }
    }
}
