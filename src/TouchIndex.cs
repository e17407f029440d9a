/*
 * Holds a board cell index on a touch collider so input handlers can map a hit object back to its
 * cell.
 */
using UnityEngine;

public class TouchIndex : MonoBehaviour {

	public int index{ get; set;}
}
