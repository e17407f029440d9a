// Stand-in for FingerGestures' DragRecognizer and TapRecognizer (FingerGestures is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// A recognizer sends the gestures it recognizes as messages ("OnDrag", "OnTap") to its own object, while
// it is enabled on an active object. The enabled ones list themselves here for FingerGestures' simulate entries.
public class DragRecognizer : MonoBehaviour
{
	internal static readonly List<DragRecognizer> s_Enabled = new List<DragRecognizer>();

	void OnEnable()
	{
		s_Enabled.Add(this);
	}

	void OnDisable()
	{
		s_Enabled.Remove(this);
	}
}

public class TapRecognizer : MonoBehaviour
{
	internal static readonly List<TapRecognizer> s_Enabled = new List<TapRecognizer>();

	void OnEnable()
	{
		s_Enabled.Add(this);
	}

	void OnDisable()
	{
		s_Enabled.Remove(this);
	}
}
