/*
 * Holds a bubble's UISprite and its position offset on the map.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapBubbleInfo : MonoBehaviour
{
    [SerializeField]
    public UISprite sprite;
			
	[SerializeField]
	public Vector3 bubbleOffset = Vector3.zero;				
}
