// Stand-in for UnityEngine's Animator and AnimatorStateInfo (Unity engine not available here).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// There are no animator controllers here: an Animator keeps its parameters (integers, bools,
	// triggers) and its current state, which is the prefab's "state" (PREFABS.md) until Play names
	// another; parameters change no state. The clips' animation events: "events" in the prefab, each
	// "trigger Method": setting that trigger calls Method on the object, as the clip it starts would.
	public class Animator : Behaviour
	{
		internal string m_State = "";
		internal string[] m_Events = new string[0];
		// Made on first use (Instantiate copies no dictionary: a clone starts with none, as in Unity).
		Dictionary<int, int> m_Integers;
		Dictionary<int, bool> m_Bools;
		Dictionary<int, bool> m_Triggers;

		public float speed { get; set; } = 1f;

		// Unity's parameter hash: the CRC-32 of the UTF-8 name.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return (int)(crc ^ 0xFFFFFFFFu);
		}

		public void SetInteger(string name, int value)
		{
			if (m_Integers == null) m_Integers = new Dictionary<int, int>();
			m_Integers[StringToHash(name)] = value;
		}

		// 0 for a parameter never set.
		public int GetInteger(string name)
		{
			int value;
			return m_Integers != null && m_Integers.TryGetValue(StringToHash(name), out value) ? value : 0;
		}

		public void SetBool(string name, bool value)
		{
			if (m_Bools == null) m_Bools = new Dictionary<int, bool>();
			m_Bools[StringToHash(name)] = value;
		}

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
			foreach (var e in m_Events)
				if (e.StartsWith(name + " ")) gameObject.SendMessage(e.Substring(name.Length + 1), SendMessageOptions.DontRequireReceiver);
		}

		public void SetTrigger(int id)
		{
			if (m_Triggers == null) m_Triggers = new Dictionary<int, bool>();
			m_Triggers[id] = true;
		}

		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		public void ResetTrigger(int id)
		{
			if (m_Triggers != null) m_Triggers.Remove(id);
		}

		// The state of that name becomes the current one.
		public void Play(string stateName)
		{
			m_State = stateName ?? "";
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name ?? "";
		}

		// The name as "Layer.State" or "State": a name without a layer matches the state in any layer.
		public bool IsName(string name)
		{
			if (name == null) return false;
			if (name == m_Name) return true;
			int mine = m_Name.LastIndexOf('.'), theirs = name.LastIndexOf('.');
			if (mine >= 0 && theirs >= 0) return false;
			return m_Name.Substring(mine + 1) == name.Substring(theirs + 1);
		}
	}
}
