/*
 * Moves a tutorial teacher and its speech bubble between vertical slots and sequences step
 * changes. RefreshTutorial runs TimedTutorialStep, which stores the step and calls
 * refreshLastStep; Hide stops all coroutines and slides the teacher off.
 */
using System;
using UnityEngine;
using Alsanor.Utils;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using strange.extensions.context.api;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public class TutorialUIView : WireableView, ITutorialUIView
	{
		/// <summary>
		/// Set to 1 on the first step or a position change, and 0 otherwise.
		/// </summary>
		public float delay {
			get;
			set;
		}

		public TutorialViewData currentViewData {
			get;
			set;
		}

		public System.Action refreshLastStep {
			get;
			set;
		}

		const float MAX_DISTANCE = 1000;
		const float MAX_DURATION = 1.5f;

		const float MIN_DURATION = 0.5f;
		public TutorialSpeechBubble speechBubble;
		public GameObject teacher;
		/// <summary>
		/// Last slot moved to; a move to a different slot lasts at least MIN_DURATION.
		/// </summary>
		CharacterPosition lastPosition;
		private Coroutine animateContainerRoutine;
		private string currentText = string.Empty;
		
		public void Show(string text, CharacterPosition position)
		{
			// Empty text only plays the out animation; repeating the same text skips the show
			// animation.
			if(text != string.Empty)
			{
				
				speechBubble.SetText(text);
				
				if(text != currentText)
				{
					speechBubble.Show();
				}
				
				var localPos = speechBubble.transform.localPosition;
				localPos.y = GetBubblePositionFromCharacter(position);
				speechBubble.transform.localPosition = localPos;
			}
			else
			{
				//close the text
				speechBubble.JustOut();
			}
			
			currentText = text;
		}
		
		
		public void Hide()
		{
			// This also cancels any running move before the teacher slides to -1500.
			StopAllCoroutines();

			currentViewData = null;
			currentText = string.Empty;

			speechBubble.JustOut();
			ShowTeacherAtPosition(CharacterPosition.off, null);
		}
		
		public void RefreshTutorial(TutorialViewData data)
		{
			// Coroutines cannot start on an inactive object, so steps that arrive while it is
			// hidden are dropped.
			if (!gameObject.activeInHierarchy) {
				return;
			}
			StartCoroutine(TimedTutorialStep(data));
		}
		
		public void ShowTeacherAtPosition(CharacterPosition position, System.Action callback)
		{
			
			float target = GetBubblePositionFromCharacter(position);
			
			// Absolute values are compared, so -580 to -1500 gives 920 and a time of 920 / 1000 *
			// 1.5 = 1.38 s, while -580 to 580 gives 0, raised to 0.5 s only because the slot
			// changed.
			float dis = Mathf.Abs(Mathf.Abs(teacher.transform.localPosition.y) - Mathf.Abs(target));
			
			//normieren 
			float time = Mathf.Abs(dis / MAX_DISTANCE * MAX_DURATION);
			
			if (lastPosition != position)
			{
				time = System.Math.Max(MIN_DURATION, time);
			}
			lastPosition = position;
			
			if (callback != null) {
				StartCoroutine(DelayCallback(callback, time));
			}
			
			SetCharactersVerticalPosition(time, target);
		}
		
		void SetCharactersVerticalPosition(float time, float targetPosition)
		{
			if (!gameObject.activeInHierarchy) return;
			
			if (animateContainerRoutine != null) StopCoroutine(animateContainerRoutine);
			animateContainerRoutine = StartCoroutine(AnimateContainer(time, targetPosition));
		}
		
		System.Collections.IEnumerator AnimateContainer(float duration, float endValue)
		{
			var equation = new EquationDelegate(Equations.QuadEaseInOut);
			float startValue = teacher.transform.localPosition.y;
			
			// Eases y step by step, advancing t by frame delta, then snaps to endValue; a zero
			// duration jumps there at once.
			if (startValue == endValue)
				yield break;
			
			float diff = endValue - startValue;
			float t = 0;
			var pos = teacher.transform.localPosition;
			
			while (t < duration)
			{
				pos.y = startValue + equation(t, duration, 0, diff);
				
				teacher.transform.localPosition = pos;
				
				t += Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}
			
			pos.y = endValue;
			teacher.transform.localPosition = pos;
		}
				
		System.Collections.IEnumerator DelayCallback(System.Action callback, float delay)
		{
			yield return new WaitForSeconds(delay);
			callback();
		}
		

		System.Collections.IEnumerator TimedTutorialStep(TutorialViewData data)
		{
			delay = 0;
			if(currentViewData != null)
			{
				// On a slot change the bubble leaves and 0.4 s pass before the step is stored;
				// refreshLastStep is called unchecked, so it must be set.
				if(currentViewData.position != data.position)
				{
					delay = 1f;
					speechBubble.JustOut();
					yield return new WaitForSeconds(0.4f);
				}
			}else
			{
				delay = 1;
			}
			
			currentViewData = data;
			
			refreshLastStep();
		}
		
		float GetBubblePositionFromCharacter(CharacterPosition position)
		{
			// Bottom and middle share -580; top is 580, off is -1500, and anything else is -700.
			switch(position)
			{
			case CharacterPosition.bottom:
				return -580f;
				
			case CharacterPosition.middle:
				return -580f;
				
			case CharacterPosition.top:
				return 580;
				
			case CharacterPosition.off:
				return -1500f;
				
			default:
				return -700f;
			}
		}

	}
}
