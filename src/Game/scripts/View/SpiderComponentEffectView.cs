/*
 * Turns item events into spawned effect objects. activatedEffects is indexed by the numeric event
 * id, and each entry lists the effect prefabs to spawn after the event's delay. OnEvent starts the
 * delayed spawn and returns how long the effects will take: the longest prefab duration divided by
 * the speed, plus the delay. It can also schedule destruction of this whole object after that
 * time. Lingering effects are tracked by id so the same effect is not spawned twice and later
 * effects can remove it; the LastHurrah event triples the speed of all effects from then on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {

[RequireComponent(typeof(SpiderComponentView))]
[ExecuteInEditMode]
[System.Serializable]
public class SpiderComponentEffectView : ComponentEventReceiverBase {

	/// <summary>
	/// Index i holds the prefabs for the event whose id casts to i; ids at or beyond the count get
	/// no effects and a duration of 0.
	/// </summary>
	public List<ListContainer> activatedEffects = new List<ListContainer>();

	/// <summary>
	/// Holds only effects that are not destroyed when finished, one object per id; entries whose
	/// object was already destroyed are purged by CleanUp before each spawn.
	/// </summary>
	private Dictionary<EffectId, GameObject> _currentEffects = new Dictionary<EffectId, GameObject>();
	/// <summary>
	/// Divides every reported duration and is passed to Run; once LastHurrah sets it to 3, nothing
	/// here sets it back.
	/// </summary>
	private float _effectSpeed = 1f;

	public override float OnEvent (ItemEvents.Event itemEvent) {
		float duration = 0f;
		try {
			if (itemEvent.id == ItemEventId.LastHurrah) {
				_effectSpeed = 3f;
			}
			// Example: an event with delay 0.5 whose prefabs report 2 and 3 seconds at speed 1
			// returns 3.5; after LastHurrah the same event returns 3/3 + 0.5 = 1.5.
			if ((int)itemEvent.id < activatedEffects.Count) {
				var container = activatedEffects[(int)itemEvent.id];
				if (container.list.Count > 0) {
					StartCoroutine (DelayEffect (itemEvent, container.list));
					duration = GetEffectDuration (container.list, itemEvent.options);
					duration += itemEvent.delay;
				}
				// Cleanup is scheduled even when the prefab list is empty; duration is then 0, so
				// the object is destroyed without waiting.
				if (ShouldCleanUpAfterRunning (itemEvent)) {
					StartCoroutine (DelayedCleanup (duration));
				}
			}
		} catch (System.Exception ) {
			// Any exception is swallowed and logged, and whatever duration was computed so far is
			// returned.
			Log.Error ("ComponentEffectView OnEvent error is active " + gameObject.activeInHierarchy);
		}

		return duration;
	}

	/// <summary>
	/// Reads the terminateAfterRunning option, which is cast to bool when present; a missing key
	/// means no cleanup.
	/// </summary>
	private bool ShouldCleanUpAfterRunning (ItemEvents.Event itemEvent) {
		bool result = false;
		if (itemEvent.options.ContainsKey ("terminateAfterRunning")) {
			result = (bool)itemEvent.options ["terminateAfterRunning"];
		}
		return result;
	}

	private IEnumerator DelayedCleanup (float delay) {
		yield return new WaitForSeconds (delay);
		Destroy (gameObject);
	}

	private IEnumerator DelayEffect (ItemEvents.Event itemEvent, List<GameObject> list) {
		yield return new WaitForSeconds (itemEvent.delay);
		CreateEffects (itemEvent, list);
	}

	private void CreateEffects (ItemEvents.Event itemEvent, List<GameObject> list) {
		CleanUp ();

		foreach (GameObject effectPrefab in list) {
			EffectView effectViewComponent = effectPrefab.GetComponent<EffectView> ();

			// A prefab whose effect id is already tracked is skipped entirely, so a lingering
			// effect is not stacked.
			if (!HasEffectRunning (effectViewComponent.id)) {
				// Takes an instance from the pool, falling back to a fresh Instantiate when Spawn
				// returns null.
				var spwanTransform = GamePool.instance.Spawn (effectPrefab.transform);
				if (spwanTransform == null)
					spwanTransform = Instantiate (effectPrefab.transform, Vector3.zero, Quaternion.identity) as Transform;
				effectViewComponent = spwanTransform.GetComponent<EffectView> ();
				if (effectViewComponent != null) {
					var offset = Vector3.zero;
					object o;
					if (itemEvent.options.TryGetValue ("offset", out o))
						offset = (Vector3)o;

					spwanTransform.gameObject.SetActive (true);
					// Nested effects attach under the first child, all others under this object.
					// The offset and unit scale are applied locally, and Global effects are then
					// detached, so they keep the world position computed under this parent.
					spwanTransform.transform.parent = effectViewComponent.scope != EffectViewScope.Nested ? transform : transform.GetChild (0).transform;
					spwanTransform.transform.localPosition = offset;
					spwanTransform.transform.localScale = Vector3.one;
					// manually set it to the top level
					if (effectViewComponent.scope == EffectViewScope.Global)
						spwanTransform.transform.parent = null;

					// Effects that do not destroy themselves are tracked and destroyed by this
					// view after their own duration.
					if (!effectViewComponent.destroyWhenFinished) {
						_currentEffects.Add (effectViewComponent.id, spwanTransform.gameObject);
						StartCoroutine (RemoveDelayed (spwanTransform.gameObject, effectViewComponent.duration));
					}

					// Destroys the tracked effects named in the new effect's effectsToRemove and
					// drops them from tracking.
					RemovePreviousEffects (effectViewComponent);

					effectViewComponent.Init (itemEvent.options);
					effectViewComponent.Run (_effectSpeed);
				}
			}
		}
	}

	private bool HasEffectRunning (EffectId id) {
		return _currentEffects.ContainsKey (id);
	}

	private void RemovePreviousEffects (EffectView effectViewComponent) {
		EffectId[] toRemove = effectViewComponent.effectsToRemove;
		if (toRemove.Length > 0) {
			foreach (EffectId removeEffectId in toRemove) {
				if (_currentEffects.ContainsKey (removeEffectId)) {
					var go = _currentEffects [removeEffectId];
					if (go != null) {
						Destroy (go);
					}
					_currentEffects.Remove (removeEffectId);
				}
			}
		}
	}

	/// <summary>
	/// Destroyed Unity objects compare equal to null, so this drops entries whose effect was
	/// destroyed elsewhere; keys are collected first because the dictionary cannot be changed while
	/// it is enumerated.
	/// </summary>
	private void CleanUp () {
		var deadKeys = new List<EffectId> ();
		foreach (var entry in _currentEffects) {
			if (entry.Value == null) {
				deadKeys.Add (entry.Key);
			}
		}
		foreach (var key in deadKeys) {
			_currentEffects.Remove (key);
		}
	}

	/// <summary>
	/// Takes the longest duration any prefab reports for these options, scaled by the current
	/// speed; prefabs without an EffectView are ignored.
	/// </summary>
	float GetEffectDuration (List<GameObject> list, IDictionary<string,object> options) {
		float duration = 0f;
		float tempDuration = 0f;
		foreach (GameObject effectPrefab in list) {
			EffectView effectViewComponent = effectPrefab.GetComponent<EffectView> ();
			if (effectViewComponent != null) {
				tempDuration = effectViewComponent.GetDuration (options);
				if (tempDuration > duration) {
					duration = tempDuration;
				}
			}
		}
		return duration / _effectSpeed;
	}

	private void OnDestroy () {
		_currentEffects.Clear ();
	}

	IEnumerator RemoveDelayed (GameObject go, float delay) {
		yield return new WaitForSeconds (delay);
		Destroy (go);
	}

	/// <summary>
	/// Wrapper that lets a list of prefab lists be serialized and edited in the Inspector.
	/// </summary>
	[System.Serializable]
	public class ListContainer {
		public List<GameObject> list = new List<GameObject> ();
	}
}
}
