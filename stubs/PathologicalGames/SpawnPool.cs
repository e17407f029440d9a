// Stand-in for PathologicalGames' SpawnPool (PoolManager is not served by any registry here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	// A pool of instances of its prefabs (set in the prefab file: poolName, _perPrefabPoolOptions[i].prefab).
	// On Awake it joins PoolManager.Pools under poolName (when empty: its object's name without "Pool" and
	// "(Clone)") and learns its prefabs by name. Spawn reuses a despawned instance of the prefab or
	// instantiates a new one; Despawn deactivates the instance and keeps it under the pool's object.
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

		[NonSerialized] public readonly PrefabsDict prefabs = new PrefabsDict();

		[NonSerialized] readonly HashSet<Transform> m_Spawned = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
		[NonSerialized] readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		[NonSerialized] readonly Dictionary<Transform, List<Transform>> m_Despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "").Replace("(Clone)", "");
			foreach (var option in _perPrefabPoolOptions)
				if (option != null && option.prefab != null) prefabs.Add(option.prefab);
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		// An instance of the prefab of that name, placed at the world origin, then put under parent and
		// activated; KeyNotFoundException when the pool has no such prefab.
		public Transform Spawn(string prefabName, Transform parent)
		{
			var prefab = prefabs[prefabName];
			Transform instance = null;
			List<Transform> despawned;
			if (m_Despawned.TryGetValue(prefab, out despawned))
			{
				despawned.RemoveAll(t => t == null);
				if (despawned.Count > 0)
				{
					instance = despawned[0];
					despawned.RemoveAt(0);
				}
			}
			if (instance == null)
			{
				instance = Instantiate(prefab);
				m_PrefabOf[instance] = prefab;
			}
			instance.position = Vector3.zero;
			instance.rotation = Quaternion.identity;
			instance.parent = parent != null ? parent : transform;
			instance.gameObject.SetActive(true);
			m_Spawned.Add(instance);
			return instance;
		}

		public bool IsSpawned(Transform instance)
		{
			return m_Spawned.Contains(instance);
		}

		// Deactivates the instance and keeps it under the pool's object for the next Spawn of its prefab.
		public void Despawn(Transform instance)
		{
			if (!m_Spawned.Remove(instance))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
				return;
			}
			if (instance == null) return;
			instance.gameObject.SetActive(false);
			instance.parent = transform;
			List<Transform> despawned;
			var prefab = m_PrefabOf[instance];
			if (!m_Despawned.TryGetValue(prefab, out despawned)) m_Despawned[prefab] = despawned = new List<Transform>();
			despawned.Add(instance);
		}

		// Despawns after that many seconds of game time during which the instance stayed active
		// (at once when seconds <= 0).
		public void Despawn(Transform instance, float seconds)
		{
			if (seconds <= 0f) Despawn(instance);
			else StartCoroutine(DespawnAfterSeconds(instance, seconds));
		}

		IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
		{
			var go = instance.gameObject;
			while (seconds > 0f)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy) yield break;
				seconds -= Time.deltaTime;
			}
			if (IsSpawned(instance)) Despawn(instance);
		}
	}

	// A prefab the pool serves, as set in the prefab file.
	[Serializable]
	public class PrefabPool
	{
		public Transform prefab;
	}

	// The pool's prefabs by name.
	public class PrefabsDict
	{
		readonly Dictionary<string, Transform> m_Prefabs = new Dictionary<string, Transform>();

		public bool ContainsKey(string prefabName)
		{
			return m_Prefabs.ContainsKey(prefabName);
		}

		internal Transform this[string prefabName]
		{
			get
			{
				Transform prefab;
				if (!m_Prefabs.TryGetValue(prefabName, out prefab))
					throw new KeyNotFoundException("A Prefab with the name '" + prefabName + "' not found.");
				return prefab;
			}
		}

		internal void Add(Transform prefab)
		{
			m_Prefabs[prefab.name] = prefab;
		}
	}
}
