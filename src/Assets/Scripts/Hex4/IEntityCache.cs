/*
 * Creates and destroys Entitas entities, and gets entity collections by type ids.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public interface IEntityCache {
		Entity CreateEntity();
		void DestroyEntity(Entity item);
		EntityCollection GetCollection(int[] typeIds);
	}
}
