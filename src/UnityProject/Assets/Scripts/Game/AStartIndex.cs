/*
 * One cell of the placement grid at row i and column j. It keeps a stack of characters on it and
 * links each character back through locationIndex. isBlock is true while at least one character is
 * present.
 */
using UnityEngine;
using System.Collections.Generic;

public class AStartIndex : MonoBehaviour {
	[SerializeField]
	public int i;
	[SerializeField]
	public int j;
	[SerializeField]
	public int depth;
	[SerializeField]
	public float scale = 1.0f;
	[HideInInspector]
	public bool isBlock;
	[HideInInspector]
	public List<CharacterDragDropItem> characters;

	void Awake () {
		// Created in Awake, so addCharacter and removeCharacter need Awake to have run first.
		characters = new List<CharacterDragDropItem>();
	}
	void Start () {
	}
	
	void Update () {
	
	}

	public AStartIndex addCharacter(CharacterDragDropItem character)
	{
		characters.Add(character);
		character.locationIndex = this;
		// The last character added is the top one returned by getTopCharacter.
		isBlock = true;
		return this;
	}

	public AStartIndex removeCharacter(CharacterDragDropItem character)
	{
		characters.Remove(character);
		character.locationIndex = null;
		// The cell stays blocked until its last character leaves.
		if(characters.Count == 0)
		{
			isBlock = false;
		}
		return this;
	}

	public CharacterDragDropItem getTopCharacter()
	{
		if(characters.Count > 0)
		{
			return characters[characters.Count-1];
		}
		return null;
	}

	public void Clear()
	{
		isBlock = false;
		// Checked because Clear may run before Awake has created the list.
		if(characters != null)
		{
			for(int i=0;i<characters.Count;++i)
			{
				characters[i].locationIndex = null;
			}
			characters.Clear();
		}
	}
}
