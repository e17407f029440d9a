/*
 * Plays effect prefabs for item events. The event id is used as an index into activatedEffects,
 * and each entry lists the prefabs to run for that id. OnEvent schedules creation after the event
 * delay and reports the longest effect duration plus the delay. Created effects come from GamePool
 * when marked cached, otherwise from Instantiate. Those kept alive are tracked by id until the
 * next event's CleanUp, and the terminateAfterRunning option despawns this object afterward.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4 {

[Serializable]
[RequireComponent(typeof(ComponentView))]
[ExecuteInEditMode]
public class ComponentEffectView : ComponentEventReceiverBase {

   	[Serializable]
    public class ListContainer
	{
		/// <summary>
		/// Wrapped in a class so the nested list of prefabs per event id can be serialized.
		/// </summary>
		public List<GameObject> list = new List<GameObject>();
	}
	
    public List<ListContainer> activatedEffects = new List<ListContainer>();
	/// <summary>
	/// Effects still alive, keyed by effect id; one entry per id, which is what lets Add below skip
	/// a duplicate-key check.
	/// </summary>
	Dictionary<EffectId, GameObject> _currentEffects = new Dictionary<EffectId, GameObject>();
	/// <summary>
	/// Playback speed multiplier for the current event: it divides the reported duration and is
	/// passed to each effect's Run.
	/// </summary>
	float _effectSpeed = 1.0f;

    /// <summary>
    /// Registers with the pool every prefab whose EffectView is marked cached, across all event
    /// lists.
    /// </summary>
    public void AddEffectPrefabToCache() {
        Transform prefabTransform = null;
        for (int i = 0; i < activatedEffects.Count; i++) {
            for (int p = 0; p < activatedEffects[i].list.Count; p++) {
                prefabTransform = activatedEffects[i].list[p].transform;
                EffectView effectView = prefabTransform.GetComponent<EffectView> ();
                if(effectView.IsCached) {
                    GamePool.instance.AddPrefab ( prefabTransform );
                }
            }
        }
    }

    public override float OnEvent(ItemEvents.Event itemEvent) {
		var duration = 0.0f;
		try {
			
			// The speed is set before the duration is computed, since GetEffectDuration divides by
			// it.
			if(itemEvent.id == ItemEventId.LastHurrah)
			{
				_effectSpeed = 3.0f;
			}
			else
			{
				_effectSpeed = 1.0f;
			}
			// Ids without an entry, or with an empty list, start nothing and return duration 0.
			if ((int)itemEvent.id < activatedEffects.Count) {
				var container = activatedEffects[(int)itemEvent.id];
				
				if (container.list.Count > 0) {
					StartCoroutine(DelayEffect(itemEvent, container.list));
					// For example, effects lasting 1.2 and 0.9 at speed 3, with a delay of 0.5,
					// report 1.2 / 3 + 0.5 = 0.9.
					duration = GetEffectDuration (container.list, itemEvent.options) + itemEvent.delay;
				}
				
				var shouldCleanUp = ShouldCleanUpAfterRunning(itemEvent);
				
				// Despawns this whole object through the pool once the reported duration has
				// passed; with an empty list that is after 0 seconds.
				if(shouldCleanUp) {
					StartCoroutine(DelayedCleanup(duration));
				}
			}
		}
		catch(Exception)
		{
			var container = activatedEffects[(int)itemEvent.id];
			
			Log.Error("ComponentEffectView OnEvent error is active " + gameObject.activeInHierarchy + " container " + container.ToString());
		}
		return duration;
    }

	bool ShouldCleanUpAfterRunning(ItemEvents.Event itemEvent)
	{
		bool result = false;
		if(itemEvent.options.ContainsKey("terminateAfterRunning"))
		{
			result = (bool)itemEvent.options["terminateAfterRunning"];
		}

		return result;
	}

	IEnumerator DelayedCleanup(float delay)
	{		
		yield return new WaitForSeconds(delay);

		GamePool.instance.Despawn(transform);
	}

    IEnumerator DelayEffect(ItemEvents.Event itemEvent, List<GameObject> list) {
        yield return new WaitForSeconds(itemEvent.delay);
        CreateEffects(itemEvent, list);
    }
	
    /// <summary>
    /// CleanUp runs first, so effects from the previous event are removed before this event's
    /// effects are created.
    /// </summary>
    void CreateEffects(ItemEvents.Event itemEvent, List<GameObject> list) {
        CleanUp();
		
        foreach (GameObject effect in list) {
            EffectView effectView = effect.GetComponent<EffectView>();
            // After CleanUp the dictionary holds only effects created earlier in this same loop,
            // so the check skips a later prefab whose id repeats within the list.
            if (HasEffectRunning(effectView.id)) {
                 continue;
            }
            var effectGameObject = effect;  
			
            //check if we the effect should be cached
            effectGameObject = null;
            if (effectView.IsCached) {
                effectGameObject = GamePool.instance.Spawn(effect.transform).gameObject ; 
            }
			
            //we use the prefab version if no cached one is available
            if (effectGameObject == null) {
                effectGameObject = Instantiate(effect, Vector3.zero, Quaternion.identity) as GameObject;
            }
			
            //use the effect view attached to the prefab version
            effectView = effectGameObject.GetComponent<EffectView>();
            if (effectView != null) {
                Vector3 offset = Vector3.zero;
                object tempOffset;
                if (itemEvent.options.TryGetValue("offset", out tempOffset)) {
                    offset = (Vector3)tempOffset;
                } 
				
                effectGameObject.gameObject.SetActive(true);
                // Nested effects go under the first child and all others under this transform, so
                // the offset is local to that parent. Global effects are then unparented, and
                // Unity keeps their world position, so they no longer follow this object.
                effectGameObject.transform.parent = effectView.scope != EffectViewScope.Nested ? transform : transform.GetChild(0).transform;
                effectGameObject.transform.localPosition = offset;
                effectGameObject.transform.localScale = Vector3.one;
                if (effectView.scope == EffectViewScope.Global) {
                    effectGameObject.transform.parent = null;
                }
				
                // Only effects that do not destroy themselves are tracked, so CleanUp can remove
                // them later.
                if (!effectView.destroyWhenFinished) {
                    _currentEffects.Add(effectView.id, effectGameObject.gameObject);
                }
				
                effectView.Init(itemEvent.options);
                effectView.Run(_effectSpeed);
            }
        }
    }

    bool HasEffectRunning(EffectId id) {
        return _currentEffects.ContainsKey(id);
    }
	
    public void CleanUp() {
        // Copies the keys first because entries are removed while iterating. Destroyed objects
        // compare equal to null and are simply dropped.
        List<EffectId> keys = new List<EffectId>(_currentEffects.Keys);
        foreach (EffectId key in keys) {
            GameObject gameOject = _currentEffects[key];
            if (gameOject != null) {
                EffectView view = gameOject.GetComponent<EffectView>();
                if (view.IsCached) {
                    GamePool.instance.Despawn(gameOject.transform);
                }
                else {
                    Destroy(gameOject);
                }
            }
            _currentEffects.Remove(key);
        }
    }

    /// <summary>
    /// Returns the longest EffectView duration in the list divided by the current speed; prefabs
    /// without an EffectView are ignored, and an empty list gives 0.
    /// </summary>
    float GetEffectDuration(List<GameObject> list, IDictionary<string, object> options) {
        float duration = 0;
        float tempDuration = 0;
        foreach (GameObject effect in list) {
            EffectView effectView = effect.GetComponent<EffectView>();
            if (effectView != null) {
                tempDuration = effectView.GetDuration(options);
                if (tempDuration > duration) {
                    duration = tempDuration;
                }
            }
        }
		return duration / _effectSpeed;
    }
	
    void OnDestroy() {
        _currentEffects.Clear();
    }
}
}
