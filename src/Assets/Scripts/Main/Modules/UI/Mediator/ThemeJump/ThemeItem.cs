/*
 * One entry in the theme jump list. SetData fills in the star counts, the name and the cover
 * texture, and records the theme's start level. SetState switches between the selected and
 * unselected backgrounds and remembers the flag for GetState. Clear unloads the cover texture.
 */
using UnityEngine;

public class ThemeItem : MonoBehaviour
{
	public UILabel currentStarLabel;
	public UILabel totalStarLabel;
	public UITexture texture;
	public UILabel themeNameLabel;
	public GameObject selectBg;
	public GameObject unSelectBg;
	[HideInInspector]
	public int startLevel;
	bool _selected;
	public ThemeItem ()
	{
	}

	public void SetData(string themeName,string textureName,int currentStar,int totalStar, int level)
	{

		currentStarLabel.text = currentStar.ToString();
		totalStarLabel.text = totalStar.ToString();
		themeNameLabel.text = themeName;
		texture.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("Materials/theme/cover_" + textureName);
		startLevel = level;
	}

	public void SetState(bool value) {
		if (value) {
			selectBg.SetActive(true);
			unSelectBg.SetActive(false);
		} else {
			selectBg.SetActive(false);
			unSelectBg.SetActive(true);
		}
		_selected = value;
	}
	public bool GetState() {
		return _selected;
	}
	/// <summary>
	/// Resources.UnloadAsset frees the asset itself, so anything else showing the same texture
	/// loses it too.
	/// </summary>
	public void Clear()
	{
		if (texture.mainTexture != null) {
			Resources.UnloadAsset(texture.mainTexture);
		}
	}

}
