/*
 * Moves the spider's local position toward a target over one second on Spider_Move and, if a
 * target view was given, reparents it there at the centre; the caller is always told 1.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class SpiderView : ComponentEventReceiverBase
	{
		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float duration = 1.0f;
			if (itemEvent.id == ItemEventId.Spider_Move) {
				try {
					Vector2 targetPositon = (Vector2)itemEvent.options["targetPosition"];
					SpiderComponentView targetView = (SpiderComponentView)itemEvent.options["targetView"];
					StartCoroutine(MoveToRoutine(targetPositon, duration, targetView));
				} catch (System.Exception) {
					Debug.Log(itemEvent.options["targetView"].ToString());
				}
			}
			return duration;
		}

		IEnumerator MoveToRoutine(Vector2 targetPositon, float duration, SpiderComponentView targetView)
		{
			Vector3 from = transform.localPosition;
			// The target is taken as a local position under the current parent and is set exactly
			// at the end.
			Vector3 to = (Vector3)targetPositon;
			float t = 0.0f;
			while(t < duration) {
				t += Time.deltaTime;
				transform.localPosition = Vector3.Lerp(from, to, t / duration);
				yield return new WaitForEndOfFrame();
			}
			transform.localPosition = to;
			if(targetView != null)
			{
				HandOverSpiderView(targetView);
			}
		}

		void HandOverSpiderView(SpiderComponentView targetView)
		{
			transform.SetParent(targetView.transform);
			transform.localPosition = Vector3.zero;
			targetView = null;
		}
	}
}
