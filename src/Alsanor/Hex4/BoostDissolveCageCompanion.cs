/*
 * The dissolve boost for cages: every Caged item is hit.
 */
namespace Alsanor.Hex4
{
    public class BoostDissolveCageCompanion : BoostDissolveCompanion
    {
        protected override ItemTypeId dissolvedType {
            get { return ItemTypeId.Caged; }
        }
    }
}
