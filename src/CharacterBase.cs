/*
 * Wraps a Spine SkeletonAnimation for a character: it plays named animations, sets skins, reads
 * and writes the mesh sorting order, and tracks a state string. Setting the idle state starts a
 * coroutine that alternates "stay" and "play" at random whole-second intervals of 1 to 3 until the
 * state changes. Any other state plays the animation of the same name, looped.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class CharacterBase:MonoBehaviour {
	public float xSpeed;
	public float ySpeed;
	public Transform character;
	private float x;
	private float y;
	
	private string currentAnimation=string.Empty;
	public SkeletonAnimation skeletonAnimatin;
	private string currentState=string.Empty;
	private CharacterDragDropItem characterContainer;
	private int count =0;
	
	void Start () {
		characterContainer = transform.parent.GetComponent<CharacterDragDropItem> ();
	}
	void Update() {
	}

	/// <summary>
	/// Returns early when the name is already current, so repeated calls don't restart track 0.
	/// Exceptions thrown by Spine are swallowed.
	/// </summary>
	public virtual void SetAnimation(string name,bool loop){
		if (name == currentAnimation)
						return;
		currentAnimation=name;
		try{
			skeletonAnimatin.state.SetAnimation(0, name, loop);
			skeletonAnimatin.skeleton.SetSlotsToSetupPose();

		}catch(System.Exception e){
			
		}
	}
	public virtual void SetState(string state){
		currentState = state;
		if (currentState == CharacterConstants.STATE_IDLE) {
			StartCoroutine (playRandomIdleAnimation ());
		} else {
			StopCoroutine (playRandomIdleAnimation ());
			SetAnimation (state, true);
		}
	}

	public virtual void SetSkin(string skinName){
		skeletonAnimatin.skeleton.SetSkin (skinName);
		skeletonAnimatin.skeleton.SetSlotsToSetupPose ();
	}

	public string GetSkin(){
		return skeletonAnimatin.skeleton.skin.name;
	}
	

	IEnumerator playRandomIdleAnimation(){
		GameObject parent = transform.parent.gameObject;
		string[] idleAnimatin ={"stay","play"};
		// The state is checked again after each wait, so leaving idle ends the loop after at most
		// one wait of up to 3 seconds; Random.Range on ints excludes 4.
		while (currentState ==CharacterConstants.STATE_IDLE) {
			SetAnimation(idleAnimatin[0],true);
			yield return new WaitForSeconds(Random.Range(1,4));
			if(currentState !=CharacterConstants.STATE_IDLE)	
				yield break;
			SetAnimation(idleAnimatin[1],true);
			yield return new WaitForSeconds(Random.Range(1,4));
		}

		yield break;
	}
	public string GetState(){
		return currentState;
	}

    /// <summary>
    /// Without a MeshRenderer nothing changes, and GetSortingOrderInLayer then reports 0.
    /// </summary>
    public void  SetSortingOrderInLay(int orderInLayer) 
		{
        MeshRenderer mr = GetComponent<MeshRenderer >();
        if (mr) 
			{
            mr.sortingOrder = orderInLayer;
			}
		
		}
	
	public int GetSortingOrderInLayer() 
	{
		MeshRenderer mr = GetComponent<MeshRenderer >();
		if (mr) 
		{
			return mr.sortingOrder;
		}
		else
		{
			return 0;
		}

	}

	void FixedUpdate(){

	}


	void OnTriggerEnter2D(Collider2D other){



	}
	
	void OnTriggerStay2D(Collider2D other){

	}

	void OnTriggerExit2D(Collider2D other){

	}



}
