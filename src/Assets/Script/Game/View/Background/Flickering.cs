/*
 * Every frame, randomly picks the on or off alpha; a higher flickerRate keeps it off more often.
 */
using UnityEngine;

public class Flickering : MonoBehaviour{
	public UISprite lightOn;
	public float flickerRate;
	public float alphaOn;
	public float alphaOff;
	
	void Update(){
		lightOn.alpha = Random.value > flickerRate? alphaOn:alphaOff;
	}
}
