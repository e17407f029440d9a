/*
 * Wraps an entity repository, built after injection by the post-construct Init, whose pool
 * supplies and takes back entities and which returns collections of entities having all the given
 * component ids.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class EntityCache : IEntityCache {
		
		public EntityCache () {}
		
		public EntityRepository repo { get; private set; }
		
		[PostConstruct]
		public void Init()
		{
			repo = new EntityRepository(CId.count);
		}
		
		public Entity CreateEntity()
		{
			return repo.GetEntityFromPool();
		}
		
		public void DestroyEntity(Entity item)
		{
			repo.PushToPool(item);
		}
		
		public EntityCollection GetCollection(int[] typeIds)
		{
			IEntityMatcher matcher = EntityMatcher.AllOf(typeIds);
			return repo.GetCollection(matcher);
		}
	}
}
