/*
 * One selectable item cell, showing a selection spot on or off and either an item icon or a gacha
 * placeholder.
 */
using UnityEngine;

public class MyPage_UI_Item : MonoBehaviour {
	public GameObject spot_on;
	public GameObject spot_off;
	public UISprite itemSprite;
	public GameObject gachaObj;
	public GameObject itemObj;

	[HideInInspector]
	public SelectState currentState;
	[HideInInspector]
	public int itemID;

	public enum SelectState{
		Select,
		Unselect
	}

	/// <summary>
	/// All three objects start hidden until SetState and SetItem choose what to show.
	/// </summary>
	void Awake(){
		spot_on.gameObject.SetActive(false);
		spot_off.gameObject.SetActive(false);
		itemSprite.gameObject.SetActive(false);
	}

	public void SetState(SelectState state){
		
		this.currentState = state;
		if(state == SelectState.Select){
			this.spot_on.gameObject.SetActive(true);
			this.spot_off.gameObject.SetActive(false);
		}else{
			this.spot_on.gameObject.SetActive(false);
			this.spot_off.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// An empty or null name shows the gacha object instead of an icon. itemObj and gachaObj are
	/// optional, but itemSprite must be assigned.
	/// </summary>
	public void SetItem(string itemName){
		if(string.IsNullOrEmpty(itemName)){
			if(itemObj != null){
				this.itemObj.gameObject.SetActive(false);
			}
			if(gachaObj != null){
				this.gachaObj.gameObject.SetActive(true);
			}
		}else{
			if(itemObj != null){
				this.itemObj.gameObject.SetActive(true);
			}
			if(gachaObj != null){
				this.gachaObj.gameObject.SetActive(false);	
			}
			// The sprite is set only here, so an empty name leaves it as it was.
			this.itemSprite.gameObject.SetActive(true); 
			this.itemSprite.spriteName = itemName;
		}
	}
}
