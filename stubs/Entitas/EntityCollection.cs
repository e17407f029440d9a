// Working replacement for Entitas's groups (Entitas is not served by any registry here).
using System.Collections.Generic;

namespace Entitas
{
	// The entities of a repository that match a matcher, kept up to date as their components change,
	// in the order they came to match.
	public class EntityCollection
	{
		readonly IEntityMatcher _matcher;
		readonly HashSet<Entity> _members = new HashSet<Entity>();
		readonly List<Entity> _ordered = new List<Entity>();
		Entity[] _entitiesCache;

		internal EntityCollection(IEntityMatcher matcher)
		{
			_matcher = matcher;
		}

		internal IEntityMatcher matcher
		{
			get { return _matcher; }
		}

		public bool isEmpty
		{
			get { return _members.Count == 0; }
		}

		// A copy of the members, so a caller may change components while it walks them.
		public Entity[] GetEntities()
		{
			if (_entitiesCache == null)
			{
				_entitiesCache = _ordered.ToArray();
			}
			return _entitiesCache;
		}

		internal void Update(Entity entity)
		{
			bool matches = _matcher.Matches(entity);
			if (matches && _members.Add(entity))
			{
				_ordered.Add(entity);
				_entitiesCache = null;
			}
			else if (!matches && _members.Remove(entity))
			{
				_ordered.Remove(entity);
				_entitiesCache = null;
			}
		}
	}
}
