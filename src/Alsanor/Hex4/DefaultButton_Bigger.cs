/*
 * On press-down it restarts the DefaultButton_Bigger clip once from time zero and, when the static
 * audioService is set, plays NeutralButtonReal with volume throttling. Enabling or disabling stops
 * that clip if present and resets x and y scale to 1.57, this button's resting size.
 */
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
public class DefaultButton_Bigger : MonoBehaviour
{
	
	/// <summary>
	/// Static, so one assignment serves every instance; while null, presses are silent.
	/// </summary>
	public static IAudioService audioService;
	void OnPress (bool isDown)
	{
		if (isDown) {

			GetComponent<Animation> () ["DefaultButton_Bigger"].speed = 1.0f;
			GetComponent<Animation> () ["DefaultButton_Bigger"].time = 0.0f;
			GetComponent<Animation> ().wrapMode = WrapMode.Once;
			GetComponent<Animation> ().Play ("DefaultButton_Bigger");
			if (audioService != null) {
				audioService.Play (AudioId.NeutralButtonReal,true);
			}

		}
	}
	
	void OnEnable ()
	{

		if(GetComponent<Animation> () ["DefaultButton_Bigger"]!=null){
			GetComponent<Animation> ().Stop ("DefaultButton_Bigger");
		}
		
		Vector3 localscale = transform.localScale;
		localscale.x = 1.57f;
		localscale.y = 1.57f;
		transform.localScale = localscale;
		
	}
	
	void OnDisable ()
	{

		if(GetComponent<Animation> () ["DefaultButton_Bigger"]!=null){
			GetComponent<Animation> ().Stop ("DefaultButton_Bigger");
		}

		Vector3 localscale = transform.localScale;
		localscale.x = 1.57f;
		localscale.y = 1.57f;
		transform.localScale = localscale;
		
	}
	
}
}
