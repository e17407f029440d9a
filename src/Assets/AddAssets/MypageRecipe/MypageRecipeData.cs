/*
 * Stores a recipe id and an avatar id, hidden from the inspector.
 */
using UnityEngine;

public class MypageRecipeData : MonoBehaviour {
	[HideInInspector]
	public int recipeID;
	[HideInInspector]
	public int avatar_id;
}
