/*
 * One recipe row with its ingredient icons, a description and a got or not-got look, plus the
 * recipe id and unlocked flag that are read back on click.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPage_Recipe_Item : MonoBehaviour {

	public UISprite[] itemIcons;
	public GameObject avatarContainer;
	public UILabel descLabel;
	public GameObject recipeOff;
	public GameObject recipeOn; 

	[HideInInspector]
	public bool isRecipeAniOK;
	[HideInInspector]
	public int recipeID;

	/// <summary>
	/// icons must hold at least itemIcons.Length names; any extra names are ignored.
	/// </summary>
	public void SetIcons(List<string> icons){
		for(int i = 0; i < itemIcons.Length; i++){
			itemIcons[i].spriteName = icons[i];
		}
	}

	public void SetDesc(string desc){
		descLabel.text = desc;
	}

	public void SetState(bool isGotRecipe){
		if(isGotRecipe){
			this.recipeOff.gameObject.SetActive(false);
			this.recipeOn.gameObject.SetActive(true); 
		}else{
			this.recipeOff.gameObject.SetActive(true);
			this.recipeOn.gameObject.SetActive(false); 
		}

	}



}
