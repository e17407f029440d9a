using UnityEngine;

namespace Alsanor.Hex4{
// The pipe drawn on a pipe field: the piece joining its in and out directions ("pipe" + from + to), and
// the flow played when items move through it.
public class PipeView : MonoBehaviour
{
	public UISprite pipeSprite;
	public Animation flowAnimation;

	public void SetPipe(string pipeName)
	{
		pipeSprite.spriteName = pipeName;
	}

	public void PlayAnimation()
	{
		flowAnimation.Play();
	}
}
}
