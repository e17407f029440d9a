/*
 * Places every child CharacterDragDropItem on an AStartGrid in the idle state with the "origin"
 * skin. With saved locations, each character named in the dictionary goes to its stored cell, and
 * characters not named get a null index. With no saved locations, cells are drawn at random and
 * redrawn while the drawn cell already holds three or more characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactersController : MonoBehaviour {
	[HideInInspector]
	public CharacterDragDropItem [] characterDragItems;
	public AStartGrid grid;

	void Awake () {
		characterDragItems = GetComponentsInChildren<CharacterDragDropItem>();
	}
	

	void Start () {
		characterDragItems = GetComponentsInChildren<CharacterDragDropItem>();

	}
	

	void Update () {
	
	}

	/// <summary>
	/// Location values are "x|y"; "2|5" puts the item at grid cell (2,5). The grid is cleared
	/// before any placement.
	/// </summary>
	public void initCharacters(Dictionary<string, string> locations){
		grid.Clear ();
		if(characterDragItems !=null){
			for(int i =0 ;i<characterDragItems.Length;i++){
				CharacterDragDropItem item = characterDragItems[i];
				AStartIndex index = null;
				if(locations.Count > 0){
					if(locations.ContainsKey(item.name)){
						string value = locations[item.name];
						string[] splits = value.Split('|');
						int x =int.Parse(splits[0]);
						int y =int.Parse(splits[1]);
						index = grid.getGridByIndex(x,y);
					}
				}else{
					index = grid.getRandomIndex(true);
				}

				// Redraws happen only for random placement; saved locations are used even if the
				// cell is crowded.
				if(locations.Count ==0 && index !=null){
					while(index.characters != null && index.characters.Count >=3){
						index = grid.getRandomIndex(true);
					}
				}
				item.character.SetState(CharacterConstants.STATE_IDLE);
				item.setPostion(index,false);
				item.character.SetSkin("origin");
			}
		}


	}
	
}
