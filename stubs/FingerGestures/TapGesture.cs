// Stand-in for FingerGestures' TapGesture (FingerGestures is not served by any registry here).
using UnityEngine;

// A tap, delivered as the message "OnTap" (see FingerGestures.SimulateTap).
public class TapGesture
{
	// The object under the finger.
	public GameObject Selection { get; internal set; }
}
