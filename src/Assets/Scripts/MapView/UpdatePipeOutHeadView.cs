/*
 * Like the inlet-head view, but on Update it shows the single outlet head for toDir before naming
 * the pipe variant from both directions. Pipe_Move plays the animation, and the duration is always
 * zero.
 */
using UnityEngine;

namespace Alsanor.Hex4{
public class UpdatePipeOutHeadView : ComponentEventReceiverBase
{

	public GameObject[] outHeads;
	public PipeView pipeView;

	public override float OnEvent (ItemEvents.Event itemEvent)
	{
		if (itemEvent.id == ItemEventId.Update &&  itemEvent.options.ContainsKey("fromeDir")) {
			
			object fromeDir = 0;
			object toDir = 0;

			itemEvent.options.TryGetValue("fromeDir",out fromeDir);
			itemEvent.options.TryGetValue("toDir",out toDir);

			// Only the head at index toDir stays active; an out-of-range toDir hides them all.
			for (int i = 0; i < outHeads.Length; i++) {
				if(i == ((int)toDir))
				{
					outHeads[i].SetActive(true);
				}
				else
				{
					outHeads[i].SetActive(false);
				} 
			}
			pipeView.SetPipe("pipe" + fromeDir + "" + toDir);
		} else if(itemEvent.id == ItemEventId.Pipe_Move && itemEvent.options.ContainsKey("fromeDir"))
		{
			pipeView.PlayAnimation();
		}
		
		return 0.0f;
	}
	
	void Start () {
		
	}
	
}
}
