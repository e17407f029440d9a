/*
 * Stores itself in the static Instance when its Start runs.
 */
using UnityEngine;

namespace Alsanor.Hex4{
public class GlobalSinglton : MonoBehaviour {

    public static GlobalSinglton Instance;

    void Start()
    {
        Instance = this;
    }
}
}
