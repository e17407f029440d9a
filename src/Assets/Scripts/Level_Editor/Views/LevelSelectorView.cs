using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Level settings icon - helper class.
	/// </summary>
	public class LevelSettingsIcon {
	    public string _itemType;
		public int _amount;

	    /// <summary>
	    /// Stores the type and amount as given, without checks.
	    /// </summary>
	    public LevelSettingsIcon(string type, int amount) {
	        _itemType = type;
			_amount = amount;
	    }
	}
}
