/*
 * Picks one of the assigned splines uniformly at random, or null when none are assigned;
 * Random.Range's int upper bound is exclusive.
 */
using UnityEngine;
using GalveTor;

namespace Alsanor.Hex4{
public class TrajectoryTargetSection : MonoBehaviour {

    public PolyBezier[] splines;
    public PolyBezier GetRandom()
    {
        if (splines.Length == 0)
            return null;
        if (splines.Length == 1)
            return splines[0];
        return splines[Random.Range(0, splines.Length)];
    }
}
}
