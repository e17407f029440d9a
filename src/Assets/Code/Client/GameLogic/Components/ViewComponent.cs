/*
 * Links an entity to a prefab id and its view object.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class ViewComponent : Hex4Component
    {
        public string prefabId { get; set; }

        public IComponentView view { get; set; }
    }
}
