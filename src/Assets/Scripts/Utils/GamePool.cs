using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	// A pool of instances of the prefabs added to it (board items loaded by path, cached effects), by the
	// prefab's name. Spawn reuses a despawned instance or makes a new one; Despawn deactivates an instance
	// and keeps it under the pool (destroys what the pool did not spawn); ClearTmpPool destroys the
	// instances waiting for reuse.
	public class GamePool : MonoBehaviour {
		private static GamePool _instance;

		public static GamePool instance {
			get {
				if (_instance == null) {
					_instance = new GameObject("GamePool").AddComponent<GamePool>();
				}
				return _instance;
			}
		}

		private readonly Dictionary<string, Transform> _prefabs = new Dictionary<string, Transform>();
		private readonly Dictionary<string, List<Transform>> _despawned = new Dictionary<string, List<Transform>>();
		private readonly Dictionary<Transform, string> _spawned = new Dictionary<Transform, string>(ReferenceEqualityComparer.Instance);

		void OnDestroy() {
			if (_instance == this) {
				_instance = null;
			}
		}

		public bool HasPrefabPool(string prefabName) {
			return _prefabs.ContainsKey(prefabName);
		}

		public void AddPrefab(Transform prefab) {
			if (prefab != null && !_prefabs.ContainsKey(prefab.name)) {
				_prefabs.Add(prefab.name, prefab);
			}
		}

		// an instance of the prefab; null when the prefab was not added
		public Transform Spawn(Transform prefab) {
			if (prefab == null || !HasPrefabPool(prefab.name)) {
				return null;
			}
			return Spawn(prefab.name);
		}

		public Transform Spawn(string prefabName) {
			Transform prefab;
			if (!_prefabs.TryGetValue(prefabName, out prefab)) {
				return null;
			}
			Transform instance = null;
			List<Transform> waiting;
			if (_despawned.TryGetValue(prefabName, out waiting)) {
				waiting.RemoveAll(t => t == null);
				if (waiting.Count > 0) {
					instance = waiting[waiting.Count - 1];
					waiting.RemoveAt(waiting.Count - 1);
					instance.SetParent(null);
				}
			}
			if (instance == null) {
				instance = Instantiate(prefab);
				instance.name = prefab.name;
			}
			_spawned[instance] = prefabName;
			instance.gameObject.SetActive(true);
			return instance;
		}

		public void Despawn(Transform instance, float delay = 0.0f) {
			if (instance == null) {
				return;
			}
			if (delay > 0.0f) {
				StartCoroutine(DespawnDelayed(instance, delay));
				return;
			}
			string prefabName;
			if (!_spawned.TryGetValue(instance, out prefabName)) {
				Destroy(instance.gameObject);
				return;
			}
			_spawned.Remove(instance);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform);
			List<Transform> waiting;
			if (!_despawned.TryGetValue(prefabName, out waiting)) {
				waiting = new List<Transform>();
				_despawned.Add(prefabName, waiting);
			}
			waiting.Add(instance);
		}

		IEnumerator DespawnDelayed(Transform instance, float delay) {
			yield return new WaitForSeconds(delay);
			Despawn(instance);
		}

		public void ClearTmpPool() {
			foreach (List<Transform> waiting in _despawned.Values) {
				foreach (Transform instance in waiting) {
					if (instance != null) {
						Destroy(instance.gameObject);
					}
				}
			}
			_despawned.Clear();
		}
	}
}
