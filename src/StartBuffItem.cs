/*
 * Component that carries the level item data for a start buff entry. The data is hidden from the
 * inspector, so it is set from code.
 */
using UnityEngine;

public class StartBuffItem : MonoBehaviour {

	[HideInInspector]
	public Custem_Level_Item itemData;
}
