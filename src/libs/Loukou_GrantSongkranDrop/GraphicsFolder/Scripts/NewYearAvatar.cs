/*
 * Shows a star count by naming the cushion sprite after it and moving the avatar to that count's
 * height.
 */
using UnityEngine;

public class NewYearAvatar : MonoBehaviour
{
	public int[] y_level;
	public UISprite avatarSprite;
	public UISprite cushion;

	public void SetStars(int num) {
		cushion.spriteName = num.ToString();
		var pos = avatarSprite.transform.localPosition;
		// num indexes y_level directly, so it must be within the array; x and z are kept.
		avatarSprite.transform.localPosition = new Vector3(pos.x, y_level[num], pos.z);
	}
}
