/*
 * Fills a label and a sprite from two localization keys; even the sprite name is looked up as
 * localized text.
 */
using UnityEngine;
using Alsanor.Hex4;

public class RateUpThemes : MonoBehaviour
{
	public UISprite		rateUpThemeIcon;
	public UILabel		rateUpThemeText;
	
	public void InitRateUpThemesView(string text, string iconName)
	{
		var localizationService =  ModelInstance.Instance.localizationService;
		rateUpThemeText.text = localizationService.GetText(text);
		rateUpThemeIcon.spriteName = localizationService.GetText(iconName);
	}

}
