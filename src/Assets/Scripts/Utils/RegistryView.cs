/*
 * Looks up registry components from the scene by tag on first access and caches them statically
 * for all subclasses. It also offers a helper that instantiates assets from Resources.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
 
public class RegistryView : MonoBehaviour {
    private static SpriteRegistry _spriteRegistry;
    private static EffectRegistry _animationRegistry;

    public static SpriteRegistry spriteRegistry {
        get {
            if (_spriteRegistry == null) {
                GameObject[] sr = GameObject.FindGameObjectsWithTag("SpriteRegistry");
                // The component is cached only when Log.Assert confirms exactly one tagged object;
                // otherwise null is returned, and the lookup is retried on the next access.
                if (Log.Assert(sr.Length == 1, "Could not find SpriteRegistry", "")) {
                    _spriteRegistry = sr[0].GetComponent<SpriteRegistry>();
                }                
            }
            return _spriteRegistry;
        }
    }

    protected static EffectRegistry animationRegistry {
        get {
            if (_animationRegistry == null) {
                GameObject[] sr = GameObject.FindGameObjectsWithTag("AnimationRegistry");
                if (Log.Assert(sr.Length == 1, "Could not find AnimationRegistry", "")) {
                    _animationRegistry = sr[0].GetComponent<EffectRegistry>();
                }
            }
            return _animationRegistry;
        }
    }

    // a new instance of the prefab (or other asset) at path under Resources
    protected static T CreateFromResources<T>(string path) where T : Object {
        return Instantiate(Resources.Load<T>(path));
    }
}
}
