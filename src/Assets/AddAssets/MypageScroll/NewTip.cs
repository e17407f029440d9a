/*
 * Shows a "new" marker, which is hidden on wake and on any press of this object.
 */
using UnityEngine;

public class NewTip : MonoBehaviour {
	public GameObject newTip;
	public void SetState(bool visible){
		newTip.SetActive(visible);
	}

	void Awake(){
		this.newTip.SetActive(false);
	}

	void OnPress(bool isDown){
		this.SetState(false);
	}
}
