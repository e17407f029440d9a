/*
 * Builds a row of page indicator dots and highlights one of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MypageIndexGrid : MonoBehaviour {
	[HideInInspector]
	private List<Transform> indexList;
	public UIGrid grid;
	public GameObject indexObj;

	public void SetIndex(int num){
		
		// Existing children are kept, so calling SetIndex twice without Clear leaves both sets of
		// dots.
		indexList = grid.GetChildList();

		if(num > 0){
			for(int i = 0; i < num; i++){
				GameObject obj = CreateItem(indexObj);
				grid.AddChild(obj.transform);
				obj.transform.localScale = Vector3.one;
			}

			grid.repositionNow = true;
			grid.Reposition();
			// The child list is read again after layout so that Toggle sees the new dots.
			indexList = grid.GetChildList();
			Toggle(0);
		}
	}

	public void Clear(){
		NGUITools.DestroyChildren(grid.transform);
	}

	GameObject CreateItem(GameObject src){
		GameObject obj = GameObject.Instantiate(src) as GameObject;
		return obj;
	}



	/// <summary>
	/// Turns on only the dot at index; an index outside the list, such as -1, turns every dot off.
	/// </summary>
	public void Toggle(int index){
		for(int i = 0; indexList != null && i < indexList.Count; i++){
			MypageIndex mIndex = indexList[i].GetComponent<MypageIndex>();
			if(i == index){
				mIndex.SetIndexState(true);
			}else{
				mIndex.SetIndexState(false);
			}
		}
	}


}
