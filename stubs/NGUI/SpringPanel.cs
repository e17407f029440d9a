// Stand-in for NGUI's SpringPanel (NGUI is not served by any registry here).
using UnityEngine;

// Moves a panel (a scroll view's content) to a local position over the frames, easing in as NGUI's
// spring does, and shifts the panel's clip offset the other way so the view stays where it is.
public class SpringPanel : MonoBehaviour
{
	[System.NonSerialized] Vector3 m_Target;
	[System.NonSerialized] float m_Strength = 10f;

	void Update()
	{
		var t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, m_Target, NGUIMath.SpringLerp(m_Strength, Time.deltaTime));
		if ((after - m_Target).sqrMagnitude < 0.01f)
		{
			after = m_Target;
			enabled = false;
		}
		t.localPosition = after;
		var panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= (Vector2)(after - before);
	}

	// Starts (or redirects) the spring on go toward pos; the higher the strength, the faster.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var spring = go.GetComponent<SpringPanel>();
		if (spring == null) spring = go.AddComponent<SpringPanel>();
		spring.m_Target = pos;
		spring.m_Strength = strength;
		spring.enabled = true;
		return spring;
	}
}
