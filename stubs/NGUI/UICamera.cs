// Stand-in for NGUI's UICamera (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// On the camera that draws NGUI's screens. NGUI's input (raycasts from the touches) is not run: the
// host delivers taps itself, by the messages NGUI sends (OnPress(true), OnPress(false), OnClick) to the
// object tapped.
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> s_Enabled = new List<UICamera>();

	// The camera of the first enabled UICamera.
	public static Camera mainCamera
	{
		get
		{
			foreach (var uiCamera in s_Enabled)
				if (uiCamera != null) return uiCamera.GetComponent<Camera>();
			return null;
		}
	}

	// Whether the touch being handled is over NGUI's screens. The host's drags (FingerGestures'
	// swipes) are not on NGUI's widgets, so never.
	public static bool isOverUI
	{
		get { return false; }
	}

	void OnEnable()
	{
		s_Enabled.Add(this);
	}

	void OnDisable()
	{
		s_Enabled.Remove(this);
	}
}
