/*
 * Gives a button press feedback: on press-down it restarts the DefaultButton clip once from time
 * zero and, if the shared static audioService is set, plays audioID with volume throttling.
 * Enabling or disabling stops that clip and resets x and y scale to 1.
 */
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
public class DefaultButton : MonoBehaviour
{
	
	
	public static IAudioService audioService;
	
	public AudioId audioID = AudioId.NeutralButtonReal;

	void OnPress (bool isDown)
	{

		// Presses on objects inactive in the hierarchy are ignored.
		if( !gameObject.activeInHierarchy )return;
		if (isDown) {

			GetComponent<Animation> () ["DefaultButton"].speed = 1.0f;
			GetComponent<Animation> () ["DefaultButton"].time = 0.0f;
			GetComponent<Animation> ().wrapMode = WrapMode.Once;
			GetComponent<Animation> ().Play ("DefaultButton");
			
			if (audioService != null) {
				audioService.Play (audioID,true);
			}

		}
	}

	void OnEnable ()
	{
		if(GetComponent<Animation> () ["DefaultButton"]!=null){
			GetComponent<Animation> ().Stop ("DefaultButton");
		}
		Vector3 localscale = transform.localScale;
		localscale.x = 1.0f;
		localscale.y = 1.0f;
		transform.localScale = localscale;

	}

	void OnDisable ()
	{
		if(GetComponent<Animation> () ["DefaultButton"]!=null){
			GetComponent<Animation> ().Stop ("DefaultButton");
		}
		
		Vector3 localscale = transform.localScale;
		localscale.x = 1.0f;
		localscale.y = 1.0f;
		transform.localScale = localscale;
		
	}

}
}
