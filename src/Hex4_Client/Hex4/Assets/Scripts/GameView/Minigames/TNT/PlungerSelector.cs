/*
 * Hides all arrows but the one at index modulo their count, so 7 with 3 arrows keeps arrow 1, and
 * sorts that arrow by the raw index.
 */
using UnityEngine;

public class PlungerSelector : MonoBehaviour {

	public GameObject[] arrows;

	public void SetArrow(int index) {
		int modulo = index % arrows.Length;
		for (int i = 0; i < arrows.Length; i++) {
			if(i != modulo)
				arrows[i].SetActive(false);
		}
		SpriteRenderer targetArrow = arrows[modulo].GetComponent<SpriteRenderer>();
		targetArrow.sortingOrder = index;
	}

}
