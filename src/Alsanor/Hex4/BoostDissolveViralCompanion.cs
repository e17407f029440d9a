/*
 * The dissolve boost for virals: every Viral item is hit.
 */
namespace Alsanor.Hex4
{
    public class BoostDissolveViralCompanion : BoostDissolveCompanion
    {
        protected override ItemTypeId dissolvedType {
            get { return ItemTypeId.Viral; }
        }
    }
}
