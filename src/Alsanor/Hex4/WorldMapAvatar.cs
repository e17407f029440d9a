/*
 * Places the player's avatar marker on the world map. It either snaps to a level node or slides
 * there over one second under a touch mask, then flashes an unlock effect. It shows either a
 * sprite picture scaled to the frame or a named head sprite.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Utils;
namespace Alsanor.Hex4
{
	public class WorldMapAvatar : MonoBehaviour
	{
		public Action animationFinished
		{
			get;
			set;
		}
		private static readonly float FRIEND_PICTURE_FRAME_RELATION =  0.85F;

		public Sprite _placeholderPrefab;
		public SpriteRenderer _userPicture;
		public UISprite _userHead;
		public GameObject _activeNodeHighlight;		
		public GameObject _animateUnlockPrefab;
		public GameObject _touchMask;

        public void SetPosition(Vector3 lastPosition, Vector3 newPosition, bool animate)
		{
			// The highlight moves at once on both paths; on the animated path it stays hidden
			// until the slide and the effect finish.
			_activeNodeHighlight.transform.localPosition = newPosition;

			if (animate)
			{
				gameObject.SetActive(true);
				_activeNodeHighlight.SetActive(false);
				StartCoroutine(AnimateLevelUnlock(1f, lastPosition, newPosition, Equations.Linear));
			}
			else
			{
				transform.localPosition = newPosition;
				_activeNodeHighlight.SetActive(true);
				gameObject.SetActive(true);
			}
		}
		
		void OnDisable()
		{
			// Any exception from hiding the mask here is swallowed.
			try
			{
				_touchMask.SetActive(false);
			}
			catch (Exception)
			{			
			}
		}

        private IEnumerator AnimateLevelUnlock(float duration, Vector3 startValue, Vector3 endValue, EquationDelegate equation)
		{
			// When start and end match, animationFinished is called at once with no slide, so it
			// must be set before animating.
			if (startValue.Equals(endValue))
			{
				animationFinished();
				yield break;
			}
			
			_touchMask.SetActive(true);
			float f, t = 0f;
			while (t < duration)
			{
				f = equation(t, duration, 0, 1);
				gameObject.transform.localPosition = Vector3.Lerp(startValue, endValue, f);
				t += Time.deltaTime;
				// Time advances by Time.deltaTime, while each step waits for the next fixed
				// update.
				yield return new WaitForFixedUpdate();
			}
			gameObject.transform.localPosition = endValue;
			
			// animate unlock
			GameObject unlock = (GameObject)Instantiate(_animateUnlockPrefab);
			unlock.transform.parent = transform.parent;
			unlock.transform.localPosition = endValue;

			// The effect stays for 1.3 seconds in all before it is destroyed.
			yield return new WaitForSeconds(0.3f);

			yield return new WaitForSeconds(1);
			Destroy(unlock);

			_activeNodeHighlight.SetActive(true);
			animationFinished();
			_touchMask.SetActive(false);
		}
		
		public void SetUserPicture(Sprite picture)
		{
			_userPicture.gameObject.SetActive(true);
			_userHead.gameObject.SetActive(false);
			// Scale is reset first so the picture's bounds are measured unscaled; a 2-unit frame
			// and a 4-unit picture give a scale of 0.425.
			_userPicture.transform.localScale = Vector3.one;
			_userPicture.sprite = picture;
			
			// scale picture
			Bounds h = ((SpriteRenderer)GetComponent<Renderer>()).bounds;
			float width = h.size.x * FRIEND_PICTURE_FRAME_RELATION / _userPicture.bounds.size.x;
			
			_userPicture.transform.localScale = new Vector3(width, width, width);
			_touchMask.SetActive(false);
		}
				
		public void SetUserHead(int h_id)
		{
			_userPicture.gameObject.SetActive(false);
			_userHead.gameObject.SetActive(true);
			_userHead.spriteName = h_id + "";
			_touchMask.SetActive(false);
		}						
	}
}
