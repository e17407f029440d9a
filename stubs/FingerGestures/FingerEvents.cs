// Stand-in for FingerGestures' finger events (FingerGestures is not served by any registry here).

// Delivered as "OnFingerDown" / "OnFingerUp" by FingerGestures' finger detectors; the callers read nothing of them.
public class FingerDownEvent
{
}

public class FingerUpEvent
{
}
