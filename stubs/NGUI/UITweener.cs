// Stand-in for NGUI's UITweener (NGUI is not served by any registry here).
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

// A tween runs while enabled: after delay seconds it moves its value from "from" to "to" over
// duration seconds (linearly, game time of the frames), then samples the end, disables itself and
// makes the onFinished calls. A prefab file sets duration, delay, from, to and onFinished.
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[System.NonSerialized] bool m_Started;
	[System.NonSerialized] float m_StartTime;
	[System.NonSerialized] float m_Factor;
	[System.NonSerialized] Direction m_Direction = Direction.Forward;

	// As in NGUI, Start samples at once.
	protected virtual void Start()
	{
		Update();
	}

	void Update()
	{
		float time = Time.time;
		if (!m_Started)
		{
			m_Started = true;
			m_StartTime = time + delay;
		}
		if (time < m_StartTime) return;
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		m_Factor += m_Direction == Direction.Forward ? step : -step;
		if (duration == 0f || m_Factor >= 1f || m_Factor <= 0f)
		{
			m_Factor = Mathf.Clamp01(m_Factor);
			OnUpdate(m_Factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else OnUpdate(m_Factor, false);
	}

	void OnDisable()
	{
		m_Started = false;
	}

	// Plays forward from where it stands (enabling it).
	public void Play()
	{
		m_Direction = Direction.Forward;
		enabled = true;
		Update();
	}

	// Back to the start of its direction, sampled there; the delay counts again.
	public void ResetToBeginning()
	{
		m_Started = false;
		m_Factor = m_Direction == Direction.Reverse ? 1f : 0f;
		OnUpdate(m_Factor, false);
	}

	// Sets the value for factor (0: from, 1: to).
	protected abstract void OnUpdate(float factor, bool isFinished);
}
