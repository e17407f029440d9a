using UnityEngine;
using System.Collections;

// A character that stands on the cells (AStartIndex) of an AStartGrid and is moved between them.
public class CharacterDragDropItem : MonoBehaviour {
	private const float MOVE_DURATION = 0.3f;

	public CharacterBase character;

	[HideInInspector]
	public AStartIndex locationIndex;

	// puts the character on the cell index (off the grid when index is null)
	public void setPostion(AStartIndex index, bool animated){
		// Leaves the old cell first, so a null index takes the character off the grid.
		if(locationIndex != null){
			locationIndex.removeCharacter(this);
		}
		if(index == null){
			return;
		}
		index.addCharacter(this);
		transform.localScale = new Vector3(index.scale, index.scale, 1);
		character.SetSortingOrderInLay(index.depth);
		// Stops an earlier move so two coroutines don't fight over the position.
		StopAllCoroutines();
		if(animated){
			StartCoroutine(moveTo(index.transform.position));
		}else{
			transform.position = index.transform.position;
		}
	}

	IEnumerator moveTo(Vector3 target){
		Vector3 start = transform.position;
		float t = 0;
		// t overshoots the duration in the last frame; Lerp clamps it, and the final line lands
		// exactly on target.
		while(t < MOVE_DURATION){
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(start, target, t / MOVE_DURATION);
			yield return null;
		}
		transform.position = target;
	}
}
