// Working replacement for Entitas's Entity (Entitas is not served by any registry here).
using System;

namespace Entitas
{
	// An entity: components at fixed indices. Every change is told to the repository that made it,
	// so its collections always hold exactly the entities that match.
	public class Entity
	{
		internal delegate void EntityChanged(Entity entity, int index);

		internal event EntityChanged OnComponentChanged;

		readonly IComponent[] _components;

		public Entity(int totalComponents)
		{
			_components = new IComponent[totalComponents];
		}

		public int creationIndex { get; internal set; }

		public Entity AddComponent(int index)
		{
			return AddComponent(index, (IComponent)FlagComponent.instance);
		}

		// Adds the component at index; adding null adds nothing.
		public Entity AddComponent(int index, IComponent component)
		{
			if (HasComponent(index))
			{
				throw new InvalidOperationException("Cannot add component " + index + " to entity " + creationIndex + ": it has it already.");
			}
			if (component == null)
			{
				return this;
			}
			_components[index] = component;
			Changed(index);
			return this;
		}

		public T AddComponent<T>(int index) where T : IComponent, new()
		{
			var component = new T();
			AddComponent(index, component);
			return component;
		}

		public T AddComponent<T>(int index, T component) where T : IComponent
		{
			AddComponent(index, (IComponent)component);
			return component;
		}

		// Sets the component at index, whether or not the entity has one there; null removes it.
		public Entity ReplaceComponent(int index, IComponent component)
		{
			if (component == null && !HasComponent(index))
			{
				return this;
			}
			_components[index] = component;
			Changed(index);
			return this;
		}

		// Tells the collections that the component at index changed in place.
		public Entity UpdateComponent(int index)
		{
			if (!HasComponent(index))
			{
				throw new InvalidOperationException("Cannot update component " + index + " of entity " + creationIndex + ": it has none.");
			}
			Changed(index);
			return this;
		}

		// (as the game's callers take it: removing what an entity no longer has is no error; ReplaceSkillLineCompanion_S
		// removes a fixed set, MoveSystem the Converted that the item factory's reset already took)
		public Entity RemoveComponent(int index)
		{
			// Entitas itself throws when the entity lacks the component at index; this stub hands
			// back the entity unchanged instead.
			if (!HasComponent(index))
			{
				return this;
			}
			_components[index] = null;
			Changed(index);
			return this;
		}

		public T RemoveComponent<T>(int index) where T : class, IComponent
		{
			var component = GetComponent<T>(index);
			RemoveComponent(index);
			return component;
		}

		public void RemoveAllComponents()
		{
			for (int i = 0; i < _components.Length; i++)
			{
				if (_components[i] != null)
				{
					RemoveComponent(i);
				}
			}
		}

		public bool HasComponent(int index)
		{
			return _components[index] != null;
		}

		public bool HasComponents(int[] indices)
		{
			for (int i = 0; i < indices.Length; i++)
			{
				if (_components[indices[i]] == null)
				{
					return false;
				}
			}
			return true;
		}

		// The component at index, or null if the entity has none there.
		public IComponent GetComponent(int index)
		{
			return _components[index];
		}

		public T GetComponent<T>(int index) where T : class, IComponent
		{
			return _components[index] as T;
		}

		// Adds a flag at index unless the entity has one there.
		public Entity EnsureComponent(int index)
		{
			if (!HasComponent(index))
			{
				AddComponent(index);
			}
			return this;
		}

		// The component at index, made and added first if the entity has none there.
		public T EnsureComponent<T>(int index) where T : class, IComponent, new()
		{
			var component = _components[index] as T;
			if (component == null)
			{
				component = new T();
				ReplaceComponent(index, component);
			}
			return component;
		}

		// Removes the component at index if the entity has one there.
		public Entity PreventComponent(int index)
		{
			if (HasComponent(index))
			{
				RemoveComponent(index);
			}
			return this;
		}

		// Takes over every component of the other entity (the same component objects).
		public void CopyComponentsFrom(Entity other)
		{
			for (int i = 0; i < _components.Length; i++)
			{
				if (other._components[i] != null)
				{
					ReplaceComponent(i, other._components[i]);
				}
			}
		}

		public override string ToString()
		{
			return "Entity_" + creationIndex;
		}

		void Changed(int index)
		{
			if (OnComponentChanged != null)
			{
				OnComponentChanged(this, index);
			}
		}
	}
}
