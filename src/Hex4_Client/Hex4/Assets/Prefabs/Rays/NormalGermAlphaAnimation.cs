/*
 * Fades the first child SpriteRenderer's alpha to zero while the component is enabled, at 4 per
 * second, so from 1 in about a quarter second; it turns itself off once alpha is spent.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class NormalGermAlphaAnimation : MonoBehaviour {

		private SpriteRenderer sp;

		private Color c;

		private float alpha = 1f;
		private float alphaStep = 4f;

		/// <summary>
		/// Restores full opacity and disables the fade until something enables it again.
		/// </summary>
		public void Reset() {
			alpha = 1f;
			alphaStep = 4f;
			enabled = false;
			if(sp == null) {
				sp = GetComponentInChildren<SpriteRenderer>();
				if(sp != null) {
					enabled = false;
				}
			}
			if(sp != null) {
				sp.color = new Color(1f, 1f, 1f, 1f);
			}
		}

		// Update is called once per frame
		void Update () {
			if(sp == null){
				sp = GetComponentInChildren<SpriteRenderer>();
				if(sp != null) {
					enabled = false;
				}

			} else {
				if(alpha < 0.000001f) {
					enabled = false;
				}
				alpha = Mathf.Max(0f, alpha - alphaStep * Time.deltaTime);
				
				c = sp.color;
				c.a = alpha;
				sp.color = c;
			}
		}
	}
}
