// Stand-in for FingerGestures' FingerGestures (FingerGestures is not served by any registry here).
using UnityEngine;

// There are no touches here: the host raises gestures with SimulateTap and SimulateDrag, which deliver
// them as FingerGestures' recognizers do. Finger 0 makes every gesture; positions are world positions
// (transform.position x, y), moves their differences.
public static class FingerGestures
{
	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

	// When set, a touch it answers false for makes no gesture.
	public static GlobalTouchFilterDelegate GlobalTouchFilter { get; set; }

	// SimulateTap(GameObject selection): a tap on selection (the object under the finger). Unless
	// GlobalTouchFilter refuses the touch, each TapRecognizer enabled on an active object sends "OnTap"
	// with a TapGesture (Selection = selection) to its own object's components.
	public static void SimulateTap(GameObject selection)
	{
		if (!Accepts(selection)) return;
		var gesture = new TapGesture { Selection = selection };
		foreach (var recognizer in TapRecognizer.s_Enabled.ToArray())
			Send(recognizer, "OnTap", gesture);
	}

	// SimulateDrag(GameObject from, GameObject to): a finger put down on from and moved to to, then lifted.
	// Unless GlobalTouchFilter refuses the touch, each DragRecognizer enabled on an active object sends
	// "OnDrag" with the DragGesture to its own object's components three times, at once:
	// Started (State Started, Selection from), Updated (State InProgress, Selection to, DeltaMove =
	// TotalMove = the move from from to to), Ended (State Ended, Selection to, DeltaMove zero, TotalMove
	// the move). StartSelection is from throughout.
	public static void SimulateDrag(GameObject from, GameObject to)
	{
		if (!Accepts(from)) return;
		var move = PositionOf(to) - PositionOf(from);
		var gesture = new DragGesture { StartSelection = from, Selection = from, State = GestureRecognitionState.Started, Phase = ContinuousGesturePhase.Started };
		SendDrag(gesture);
		gesture.Selection = to;
		gesture.State = GestureRecognitionState.InProgress;
		gesture.Phase = ContinuousGesturePhase.Updated;
		gesture.DeltaMove = move;
		gesture.TotalMove = move;
		SendDrag(gesture);
		gesture.State = GestureRecognitionState.Ended;
		gesture.Phase = ContinuousGesturePhase.Ended;
		gesture.DeltaMove = Vector2.zero;
		SendDrag(gesture);
	}

	static bool Accepts(GameObject selection)
	{
		return GlobalTouchFilter == null || GlobalTouchFilter(0, PositionOf(selection));
	}

	static Vector2 PositionOf(GameObject go)
	{
		if (go == null) return Vector2.zero;
		var position = go.transform.position;
		return new Vector2(position.x, position.y);
	}

	static void SendDrag(DragGesture gesture)
	{
		foreach (var recognizer in DragRecognizer.s_Enabled.ToArray())
			Send(recognizer, "OnDrag", gesture);
	}

	// To a recognizer still enabled on an active object (an earlier receiver may have changed that).
	static void Send(MonoBehaviour recognizer, string message, object gesture)
	{
		if (recognizer == null || !recognizer.enabled || !recognizer.gameObject.activeInHierarchy) return;
		recognizer.gameObject.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
	}
}
