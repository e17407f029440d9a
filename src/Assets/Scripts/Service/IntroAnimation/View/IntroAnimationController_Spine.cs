using UnityEngine;

namespace Alsanor.Hex4
{
	// The Spine version of the loading scene's intro animation, which the loading handler holds beside
	// the IntroAnimationController it plays.
	public class IntroAnimationController_Spine : MonoBehaviour
	{
	}
}
