/*
 * Removes any UISprite on this GameObject as soon as it wakes.
 */
using UnityEngine;

public class HidePositionField : MonoBehaviour {

	void Awake(){
		UISprite spr = this.GetComponent<UISprite>();
		if(spr != null){
			GameObject.Destroy(spr);
		}
	}
}
