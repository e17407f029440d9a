/*
 * Runs a tutorial overlay made of a teacher figure, a speech bubble, two masks and a pointing
 * hand, with one panel and one button lifted out of the normal UI. RefreshTutorial records the
 * step data and invokes refreshLastStep. Show puts up the text and then, after 0.6 s or at once
 * when the teacher is off, accepts input and moves the step's panel and button under the highlight
 * nodes, raising their depths by 125. ToNextStep undoes those moves with -125 and calls
 * toNextStep; the helper added to the button is handed ToNextStep. NoEscape on WorldMapView_New is
 * set while text shows, and Hide clears it once the teacher has slid off.
 */
using System;
using UnityEngine;
using Alsanor.Utils;
using Alsanor.Strange.Mediators;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using strange.extensions.context.api;
using Alsanor.Utils.Math;
using GAF.Core;
namespace Alsanor.Hex4
{
	public class CommonTutorialUIView : MediatableView, ICommonTutorialUIView
	{
		public CommonTutorialUIView ()
		{
		}
		
		const float MAX_DISTANCE = 800;
		const float MAX_DURATION = 1.5f;
		
		const float SPEED = 800;
		/// <summary>
		/// Lower bound in seconds for a teacher move, because ShowTeacherAtPosition takes the
		/// larger of this and distance over SPEED.
		/// </summary>
		public float delay {
			get;
			set;
		}

		public TutorialViewData currentViewData {
			get;
			set;
		}

		/// <summary>
		/// TimedTutorialStep calls this without a null check, so it must be assigned before
		/// RefreshTutorial runs.
		/// </summary>
		public System.Action refreshLastStep {
			get;
			set;
		}

		/// <summary>
		/// Called by ToNextStep after the highlighted UI is restored, so it must be set before
		/// input is accepted.
		/// </summary>
		public System.Action toNextStep {
			get;
			set;
		}

		public TutorialSpeechBubble speechBubble;
		public GameObject teacher;
		public GameObject touchMask;
		public GameObject blackMask;
		public Transform highlightBtNode;
		public Transform highlightNode;
		public Transform tutorialHand;
		public UISprite handSprite;
		public UISprite blackSprite;

		/// <summary>
		/// Lifted-out button and panel, with their original parents kept so ToNextStep can put them
		/// back; null when nothing is lifted.
		/// </summary>
		private Transform goalButton;
		private Transform originButtonParent;
		private Transform goalPanel;
		private Transform originPanelParent;
		/// <summary>
		/// Panels and GAF clips under the lifted UI; their depths were raised by 125 and are
		/// lowered by the same amount on restore.
		/// </summary>
		private UIPanel[] goalPanels;
		private UIPanel[] goalBtPanels;
		private GAF.Core.GAFMovieClip[] goalClip;

		/// <summary>
		/// Becomes true once the step's highlight is applied; ToNextStep ignores calls until then
		/// and clears it, so a step advances only once.
		/// </summary>
		private bool acceptInput;
		private Coroutine animateContainerRoutine;
		/// <summary>
		/// Text last shown; showing the same text again skips the bubble's show animation.
		/// </summary>
		private string currentText = string.Empty;
		
		void OnEnable ()
		{
			// Every enable starts with input blocked and the masks, hand and teacher hidden.
			Reset ();
		}
		public void Show(string text, CharacterPosition position)
		{
			// Empty text only plays the bubble's out animation and leaves the teacher and masks as
			// they are.
			if(text != string.Empty)
			{
                WorldMapView_New.NoEscape = true;
				// With the teacher off, no bubble appears and the highlight is applied at once
				// rather than after the 0.6 s wait.
				if (position == CharacterPosition.off) {
					speechBubble.gameObject.SetActive(false);
					teacher.SetActive (false);
					acceptInput = true;
					CheckHighlightButton();
					return;
				}

				speechBubble.gameObject.SetActive(true);
				teacher.SetActive (true);
				speechBubble.SetText(text);

				if(text != currentText)
				{
					speechBubble.Show();
				}

				// Input and highlighting follow 0.6 s later through AcceptInput.
				StartCoroutine(AcceptInput());
							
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
			// Stopping every coroutine also cancels a pending AcceptInput, a running move and any
			// earlier DelayCallback.
			StopAllCoroutines();

			currentViewData = null;
			currentText = string.Empty;
			
			speechBubble.JustOut();
			// Passes false so the teacher stays visible while sliding to -1300; the callback then
			// hides it and clears NoEscape.
			Reset (false);
			ShowTeacherAtPosition(CharacterPosition.off, delegate
			{
				teacher.SetActive(false);
				WorldMapView_New.NoEscape = false;
			});
		}

		System.Collections.IEnumerator AcceptInput()
		{
			yield return new WaitForSeconds (0.6f);
			acceptInput = true;
			CheckHighlightButton ();
		}

		void Reset(bool hideTeach = true)
		{
			acceptInput = false;
			touchMask.SetActive(false);
			blackMask.SetActive(false);
			tutorialHand.gameObject.SetActive(false);
			if (hideTeach) {
				teacher.SetActive(false);
			}
			speechBubble.JustOut ();
		}
		
		public void RefreshTutorial(TutorialViewData data)
		{
			StartCoroutine(TimedTutorialStep(data));
		}
		
		public void ToNextStep()
		{
			// A call before input is accepted, or a second call within the same step, does
			// nothing.
			if (!acceptInput)  {
				return;
			}

			acceptInput = false;

			// Puts the button back under its original parent, lowers its depths by 125, and resets
			// the highlight node to origin and unit scale.
			if (goalButton != null) {
				goalButton.parent = originButtonParent;
				ResetGoalBtDepth(-125);
				NGUITools.MarkParentAsChanged(goalButton.gameObject);
				// For the object named 4001, a HorizontalGrid on its original parent is
				// re-centered, but only if that grid is active.
				if(goalButton.name == "4001"){
					Alsanor.Hex4.HorizontalGrid temp = originButtonParent.GetComponent<Alsanor.Hex4.HorizontalGrid>();
					if(temp != null && temp.gameObject.activeInHierarchy ){
						temp.ReSetCenter();
					}
				}
				goalBtPanels = null;
				goalClip = null;
				goalButton.gameObject.SetActive (true);
				highlightBtNode.localPosition = Vector3.zero;
				highlightBtNode.localScale = Vector3.one;
				tutorialHand.gameObject.SetActive(false);
			}

			if (goalPanel != null) {
				goalPanel.parent = originPanelParent;
				NGUITools.MarkParentAsChanged(goalPanel.gameObject);
				ResetGoalDepth(-125);
				goalPanels = null;
				goalPanel.gameObject.SetActive (true);
				highlightNode.localPosition = Vector3.zero;
				highlightNode.localScale = Vector3.one;
			}
			
			// Clears the saved references so the next step starts with nothing lifted out.
			originButtonParent = null;
			originPanelParent = null;
			goalButton = null;
			goalPanel = null;

			toNextStep ();	
		}
		
		public void ShowTeacherAtPosition(CharacterPosition position, System.Action callback)
		{
			teacher.SetActive(true);
			float target = GetBubblePositionFromCharacter(position);
			float time, dis;
			
			// Duration is distance over SPEED, but never less than delay; e.g. moving from y 0 to
			// -580 takes 580 / 800 = 0.725 s, which beats a delay of 0.1.
			dis = Mathf.Abs(teacher.transform.localPosition.y - target);
			time = dis / SPEED;
			
			time = Math.Max(delay, time);
			
			// The callback fires after that duration from its own coroutine, running alongside the
			// move.
			if (callback != null) {
				StartCoroutine(DelayCallback(callback, time));
			}
			
			SetCharactersVerticalPosition(time, target);
		}
		
		public Transform FindTransform(string path)
		{
			return transform.parent.FindChild(path);
		}

		void ShowTutorialHand(Vector3 pos){
			// The first helpingHand entry, if present, offsets the hand in local space after it is
			// placed at the button's world position.
			Vector3 offset = Vector3.zero;
			if (currentViewData.helpingHand != null && currentViewData.helpingHand.Count > 0) {
				Vector2F v2 = currentViewData.helpingHand[0];
				offset.x += v2.x;
				offset.y += v2.y;
			}

			tutorialHand.gameObject.SetActive (true);
			tutorialHand.position = pos;
			tutorialHand.localPosition += offset;
			
			// handIndex picks the sprite; indexes 1 and 4 tilt the hand -50 degrees and
			// counter-rotate the sprite by 50, and all others do the reverse.
			handSprite.spriteName = "guide_hand_" + currentViewData.handIndex;
			handSprite.MakePixelPerfect ();
			if (currentViewData.handIndex == 1 || currentViewData.handIndex == 4) {
				tutorialHand.transform.localEulerAngles = new Vector3 (0f, 0f, -50f);
				handSprite.transform.localEulerAngles = new Vector3 (0, 0, 50);
			} else {
				tutorialHand.transform.localEulerAngles = new Vector3 (0, 0, 50);
				handSprite.transform.localEulerAngles = new Vector3 (0, 0, -50);
			}
		}
		
		void SetCharactersVerticalPosition(float time, float targetPosition)
		{	
			// Only one move runs at a time; a new target stops the old move mid-way and starts
			// from the teacher's current y.
			if (animateContainerRoutine != null) StopCoroutine(animateContainerRoutine);
			animateContainerRoutine = StartCoroutine(AnimateContainer(time, targetPosition));
		}
		
		System.Collections.IEnumerator AnimateContainer(float duration, float endValue)
		{
			var equation = new EquationDelegate(Equations.QuadEaseInOut);
			float startValue = teacher.transform.localPosition.y;
			
			// Steps y along a quad ease, advancing t by frame delta on each fixed-update wait,
			// then snaps to endValue; a zero duration jumps straight there.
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
			// delay is 0.1 s, or 0.2 s after a 0.4 s wait for the bubble to leave when the
			// position changes; the step's own delay wins if larger.
			delay = 0.1f;
			if(currentViewData != null)
			{
				if(currentViewData.position != data.position)
				{
					delay = 0.2f;
					speechBubble.JustOut();
					yield return new WaitForSeconds(0.4f);
				}
			}else
			{
				delay = 0.1f;
			}
			
			currentViewData = data;
			delay = Math.Max(data.delay, delay);
			
			refreshLastStep();
			// A step without a highlight button gets the touch mask instead of the black mask.
			ShowTouchMask (currentViewData.highlightButton == null);
			//show sprite
			blackSprite.spriteName = currentViewData.transparent ? string.Empty : "common_mask";
		}

		/// <summary>
		/// Exactly one mask is active: the touch mask when show is true, the black mask otherwise.
		/// </summary>
		void ShowTouchMask(bool show){
			blackMask.SetActive (!show);
			touchMask.SetActive (show);
		}
		
		void CheckHighlightPanel()
		{
			// Re-parents the named panel under highlightNode, copies its local position and scale
			// onto the node, zeroes its own, then raises its panel depths by 125.
			string tt = currentViewData.highlightPanel;
			goalPanel = null;
			if (tt != null) {
				goalPanel = FindHighlightUI (tt);
			}
			
			if (goalPanel != null) {
			
				originPanelParent = goalPanel.parent;
				goalPanel.parent = highlightNode;
				NGUITools.MarkParentAsChanged(goalPanel.gameObject);
				highlightNode.localPosition = goalPanel.localPosition;
				highlightNode.localScale = goalPanel.localScale;
				goalPanel.localPosition = Vector3.zero;
				goalPanel.localScale = Vector3.one;
				
				goalPanels = goalPanel.GetComponentsInChildren<UIPanel> ();
				ResetGoalDepth(125);
				goalPanel.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Shifts depth and sorting order of each non-null panel; the +125 on highlight and -125 on
		/// restore must stay paired.
		/// </summary>
		void ResetGoalDepth(int addDepth){
			if (goalPanels != null) {
				foreach(UIPanel t in goalPanels){
					if (t == null) continue;
					t.depth += addDepth;
					t.sortingOrder += addDepth;
				}
			}
		}

		Transform FindHighlightUI(string path)
		{
			// Only the last path segment is matched, exactly, against names of active objects
			// tagged Tutorial, and the first match wins; e.g. 'Root/Play ' becomes 'Play'.
			path = path.Trim();
			string[] arry = path.Split ('/');
			string str = arry [arry.Length - 1];
			GameObject[] gos = GameObject.FindGameObjectsWithTag ("Tutorial");
			string na = string.Empty;
			for(int i = 0; i < gos.Length; i ++){
				na = gos[i].gameObject.name;
				if(str.Equals(na)){
					return gos[i].transform;
				}
			}
			return null;
		}

		void CheckHighlightButton()
		{
			// The panel is handled first, then the button.
			CheckHighlightPanel ();
			
			string tt = currentViewData.highlightButton;
			goalButton = null;

			if (tt != null) {
				goalButton = FindHighlightUI(tt);
			}
			if (goalButton != null) {
				UIButton presBt = goalButton.GetComponentInChildren<UIButton>();
		
				// The button is lifted only if a UIButton below it is active in the hierarchy;
				// otherwise it is dropped and the touch mask shows.
				if(presBt != null && presBt.gameObject.activeInHierarchy) {
					originButtonParent = goalButton.parent;
					goalButton.parent = highlightBtNode;
					highlightBtNode.localPosition = goalButton.localPosition;
					highlightBtNode.localScale = goalButton.localScale;
					goalButton.localPosition = Vector3.zero;
					goalButton.localScale = Vector3.one;

					//增加监听
					Alsanor.Hex4.CommonTutorialHelper helper = presBt.gameObject.AddComponent<Alsanor.Hex4.CommonTutorialHelper>();
					helper.toNextStep = new Action(ToNextStep);
					
					goalBtPanels = goalButton.GetComponentsInChildren<UIPanel>();
					goalClip = goalButton.GetComponentsInChildren<GAFMovieClip>();

					ResetGoalBtDepth(125);
					NGUITools.MarkParentAsChanged(goalButton.gameObject);
					goalButton.gameObject.SetActive (true);
					ShowTouchMask(false);
					ShowTutorialHand(presBt.transform.position);
				} else {
					goalButton = null;
					ShowTouchMask (true);
				}
			} else {
				ShowTouchMask(true);
			}
		}
		
		/// <summary>
		/// Like ResetGoalDepth for the button's panels, and it also shifts each GAF clip's sprite
		/// layer by addDepth.
		/// </summary>
		void ResetGoalBtDepth(int addDepth){
			if (goalBtPanels != null) {
				foreach(UIPanel t in goalBtPanels){
					if (t == null) continue;
					t.depth += addDepth;
					t.sortingOrder += addDepth;
				}
			}
			if (goalClip != null) {
				foreach(GAFMovieClip t in goalClip) {
					if(t == null) continue;

					t.settings.spriteLayerValue += addDepth;
				}
			}
		}
		
		float GetBubblePositionFromCharacter(CharacterPosition position)
		{
			// Vertical targets for bubble and teacher: bottom -580, middle 0, top 580, off -1300,
			// anything else -700.
			switch(position)
			{
			case CharacterPosition.bottom:
				return -580f;
				
			case CharacterPosition.middle:
				return 0;
				
			case CharacterPosition.top:
				return 580;
				
			case CharacterPosition.off:
				return -1300f;
				
			default:
				return -700f;
			}
		}

		
		void OnDestroy()
		{
			// Hands this object to ResourcesReloadManager.RemoveAllGafMovies when it is destroyed.
			ResourcesReloadManager.RemoveAllGafMovies (this.gameObject);
		}
	}
}
