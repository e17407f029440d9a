/*
 * Points a cover at the entity its view is handed over to.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class HandOverSubView : Hex4Component
    {
        public Entity handOverTarget;
    }
}
