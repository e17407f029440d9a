/*
 * Drives a tutorial bubble through animator triggers; SetText only stores text, and ShowText or
 * HideText copy it into the label or clear it.
 */
using UnityEngine;

public class TutorialSpeechBubble : MonoBehaviour {

	string currentText = string.Empty;
	public UILabel bubbleLabel;
	public Animator animator;

	void Start(){
		bubbleLabel.text = string.Empty;
	}

	public void SetText(string text)
	{
		currentText = text;
	}

	public void Show()
	{
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		// From HIDDEN the label is cleared and the bubble plays in; while IN it plays outin; other
		// states ignore the call.
		if(stateInfo.IsName("HIDDEN"))
		{
			bubbleLabel.text = string.Empty;
			SetAnimatorTrigger("in");
		}else if(animator.GetCurrentAnimatorStateInfo(0).IsName("IN"))
		{
			SetAnimatorTrigger("outin");
		}
	}
	
	public void Hide()
	{
		SetAnimatorTrigger("hide");
	}
	
	public void JustOut()
	{
		SetAnimatorTrigger("out");
	}
	
	public void ShowText()
	{
		bubbleLabel.text = currentText;
	}
	
	public void HideText(){
		bubbleLabel.text = string.Empty;
	}
	
	void SetAnimatorTrigger(string trigger)
	{
		// Triggers apply only on active objects; all four are reset first so a stale one cannot
		// fire.
		if(gameObject.activeInHierarchy)
		{
			animator.ResetTrigger("in");
			animator.ResetTrigger("out");
			animator.ResetTrigger("outin");
			animator.ResetTrigger("hide");
			
			animator.SetTrigger(trigger);
		}
	}

}
