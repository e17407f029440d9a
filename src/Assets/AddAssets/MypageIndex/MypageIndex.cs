/*
 * Shows either the on or the off object of one page indicator, never both.
 */
using UnityEngine;

public class MypageIndex : MonoBehaviour {
	public GameObject index_off;
	public GameObject index_on;
	public void SetIndexState(bool value){
		if(value){
			this.index_on.SetActive(true);
			this.index_off.SetActive(false);
		}else{
			this.index_on.SetActive(false);
			this.index_off.SetActive(true);
		}
	}
}
