/*
 * Holds the sprite and label references of a check-in frame for other code to set; Start and
 * Update do nothing.
 */
using UnityEngine;

public class CheckInFrame : MonoBehaviour {

	public UISprite frontSprite;
	public UILabel numLabel;
	public UISprite iconSprite;
	public UISprite clearAnimSprite;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
