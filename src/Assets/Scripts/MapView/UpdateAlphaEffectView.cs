/*
 * On an Update event carrying a value, fades the alpha of every child SpriteRenderer toward that
 * value over the given duration in a coroutine. It returns zero, so the caller does not wait for
 * the fade.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4{
public class UpdateAlphaEffectView : ComponentEventReceiverBase
{
	public override float OnEvent (ItemEvents.Event itemEvent)
	{
		if (itemEvent.id == ItemEventId.Update &&  itemEvent.options.ContainsKey("value")) {
			
			object alpha = 0;
			object tweenTime = 0;
			itemEvent.options.TryGetValue("value",out alpha);
			itemEvent.options.TryGetValue("duration",out tweenTime);
			
			StartCoroutine(TweenAlpha((float)alpha,(float)tweenTime));
		}
		return 0.0f;
	}
	
	IEnumerator TweenAlpha(float alpha,float tweenTime)
	{
		var spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

		float time = 0f;
		while (time <= tweenTime)
		{
			time += Time.deltaTime;
			foreach (var spriteRenderer in spriteRenderers)
			{
				var color = spriteRenderer.color;
				// Lerps from the current alpha on each step, so the fade eases in; once time
				// reaches tweenTime the fraction is at least 1 and Lerp clamps the result to the
				// target.
				color.a = Mathf.Lerp(color.a,alpha,time / tweenTime);
				spriteRenderer.color = color;
			}
			yield return new WaitForFixedUpdate();
		}
	}
}
}
