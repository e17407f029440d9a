// Stand-in for UnityEngine's Behaviour (Unity engine not available here).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// Enabled MonoBehaviours get Update/LateUpdate; switching calls OnEnable/OnDisable.
		public bool enabled
		{
			get { return m_Enabled; }
			set { PlayerLoop.SetEnabled(this, value); }
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
