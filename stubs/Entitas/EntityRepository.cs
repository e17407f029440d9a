// Working replacement for Entitas's pool of entities (Entitas is not served by any registry here).
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
	// Makes and recycles the entities, and keeps one collection per matcher up to date with them.
	public class EntityRepository
	{
		readonly int _totalComponents;
		readonly Stack<Entity> _reusable = new Stack<Entity>();
		readonly HashSet<Entity> _active = new HashSet<Entity>();
		readonly Dictionary<IEntityMatcher, EntityCollection> _collections = new Dictionary<IEntityMatcher, EntityCollection>();
		int _creationIndex;

		public EntityRepository(int totalComponents)
		{
			_totalComponents = totalComponents;
		}

		public Entity GetEntityFromPool()
		{
			Entity entity;
			if (_reusable.Count > 0)
			{
				entity = _reusable.Pop();
			}
			else
			{
				entity = new Entity(_totalComponents);
				entity.OnComponentChanged += UpdateCollections;
			}
			entity.creationIndex = _creationIndex++;
			_active.Add(entity);
			return entity;
		}

		// Strips the entity of its components and keeps it for GetEntityFromPool.
		public void PushToPool(Entity entity)
		{
			if (!_active.Contains(entity))
			{
				return;
			}
			entity.RemoveAllComponents();
			_active.Remove(entity);
			_reusable.Push(entity);
		}

		public EntityCollection GetCollection(IEntityMatcher matcher)
		{
			EntityCollection collection;
			if (!_collections.TryGetValue(matcher, out collection))
			{
				collection = new EntityCollection(matcher);
				foreach (var entity in _active.OrderBy(e => e.creationIndex))
				{
					collection.Update(entity);
				}
				_collections[matcher] = collection;
			}
			return collection;
		}

		void UpdateCollections(Entity entity, int index)
		{
			if (!_active.Contains(entity))
			{
				return;
			}
			foreach (var collection in _collections.Values)
			{
				collection.Update(entity);
			}
		}
	}
}
