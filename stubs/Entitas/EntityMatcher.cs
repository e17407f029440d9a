// Working replacement for Entitas's matchers (Entitas is not served by any registry here).
using System;
using System.Linq;

namespace Entitas
{
	public interface IEntityMatcher
	{
		bool Matches(Entity entity);
	}

	// Matches the entities that have all of the given component indices.
	public class EntityMatcher : IEntityMatcher, IEquatable<EntityMatcher>
	{
		readonly int[] _allOfIndices;

		EntityMatcher(int[] allOfIndices)
		{
			_allOfIndices = allOfIndices.Distinct().OrderBy(i => i).ToArray();
		}

		public static EntityMatcher AllOf(params int[] indices)
		{
			return new EntityMatcher(indices);
		}

		public bool Matches(Entity entity)
		{
			return entity.HasComponents(_allOfIndices);
		}

		internal bool Concerns(int index)
		{
			return Array.BinarySearch(_allOfIndices, index) >= 0;
		}

		public bool Equals(EntityMatcher other)
		{
			return other != null && _allOfIndices.SequenceEqual(other._allOfIndices);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as EntityMatcher);
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (var index in _allOfIndices)
			{
				hash = hash * 31 + index;
			}
			return hash;
		}

		public override string ToString()
		{
			return "AllOf(" + string.Join(", ", _allOfIndices) + ")";
		}
	}
}
