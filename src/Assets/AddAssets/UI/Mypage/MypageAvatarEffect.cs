/*
 * Plays a one-second flower effect under this object and ignores repeat calls until it ends.
 */
using UnityEngine;

public class MypageAvatarEffect : MonoBehaviour {
	private string FLOWER = "Prefabs/MyPage/Animation/Flowers";
	private float scale = 1f;
	private bool acceptInput = true;
	public void Play(){
		if(!acceptInput){
			return;
		}

		acceptInput = false;
		GameObject prefab = shaco.ResourcesEx.LoadResourcesOrLocal(FLOWER) as GameObject;
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.SetParent(this.transform);
		obj.SetActive(true);
		obj.transform.localScale = new Vector3(scale, scale, 1f);
		obj.transform.localPosition = Vector3.zero;
		Animation ani = obj.GetComponent<Animation>();
		if(ani != null){
			ani.Play();
		}
		// StopPlay destroys every child of this transform, not only the effect, and then accepts
		// input again.
		Invoke("StopPlay", 1f);
	}

	void StopPlay(){
		NGUITools.DestroyChildren(this.transform);
		acceptInput = true;
	}
}
