using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Level selector view.
	/// </summary>
	public class LevelSelectorView : MonoBehaviour {
	}
}
