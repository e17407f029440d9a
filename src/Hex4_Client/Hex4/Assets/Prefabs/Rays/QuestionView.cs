/*
 * Reacts to item events on a question item. It recolors the top and question sprites, fires
 * Dissolve, Idle or Hint triggers on the Animator, and reports 1 for dissolve-like events and 0
 * otherwise. Each animation case first stops running coroutines, so a pending delayed Hint cannot
 * fire after a newer state.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4
{
	public class QuestionView : ComponentEventReceiverBase
	{
		public SpriteRenderer questionRenderer;
		public SpriteRenderer topRenderer;

		public Sprite[] question_sprites;
		public Sprite[] top_sprites;

		public Animator animator;

		void SetSkin(int color) 
		{
			topRenderer.sprite = top_sprites[color];
			questionRenderer.sprite = question_sprites[color];
		}

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float delta  = 0.0f;
			switch(itemEvent.id) {
			case ItemEventId.UpdateColor:
				int color = (int)itemEvent.options["color"];
				// Only question_sprites is checked here, so top_sprites must hold at least as many
				// entries.
				if (color >= 0 && color < question_sprites.Length) {
					SetSkin(color);
				}
				break;
			case ItemEventId.Bullet_Dissolve:
			case ItemEventId.Pipe_Out:
			case ItemEventId.Dissolve:
				StopAllCoroutines();
				delta = 1.0f;
				PlayAnimation("Dissolve");
				break;
			case ItemEventId.Pipe_In:
			case ItemEventId.Switch_in:
			case ItemEventId.Idle:
				StopAllCoroutines();
				PlayAnimation("Idle");
				break;
			case ItemEventId.Hint:
				// Coroutines cannot start on an inactive object, so Hint is skipped there.
				if (gameObject.activeInHierarchy) {
					StopAllCoroutines();
					StartCoroutine(DelayPlayAniamtion("Hint", itemEvent.delay));
				}
				break;
			}
			return delta;
		}

		IEnumerator DelayPlayAniamtion(string triggerName, float delay) 
		{
			yield return new WaitForSeconds(delay);
			PlayAnimation(triggerName);
		}

		void PlayAnimation(string triggerName) 
		{
			animator.ResetTrigger(triggerName);
			animator.SetTrigger(triggerName);
		}
	}
}
