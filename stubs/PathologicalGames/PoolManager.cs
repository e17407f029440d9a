// Stand-in for PathologicalGames' PoolManager (PoolManager is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	// The spawn pools of the scene by name; each SpawnPool adds itself on Awake and leaves on OnDestroy.
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

		// The pool of that name; KeyNotFoundException when there is none.
		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!m_Pools.TryGetValue(poolName, out pool))
					throw new KeyNotFoundException("A Pool with the name '" + poolName + "' not found.");
				return pool;
			}
		}

		internal void Add(SpawnPool pool)
		{
			if (m_Pools.ContainsKey(pool.poolName))
			{
				Debug.LogError("PoolManager: a pool with the name '" + pool.poolName + "' already exists.");
				return;
			}
			m_Pools.Add(pool.poolName, pool);
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (m_Pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool)) m_Pools.Remove(pool.poolName);
		}
	}
}
