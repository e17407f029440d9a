// Stand-in for the Helpshift SDK's HelpshiftExampleScript (Helpshift is not available here).
using System.Collections.Generic;
using UnityEngine;

// The component that opens Helpshift's FAQ and conversation screens; there is no Helpshift here, so
// nothing opens. Calls are recorded in sent.
public class HelpshiftExampleScript : MonoBehaviour
{
	public static readonly List<string> sent = new List<string>();

	public void onShowFAQsClick()
	{
		Record("onShowFAQsClick");
	}

	public void onShowConversationClick()
	{
		Record("onShowConversationClick");
	}

	static void Record(string call)
	{
		sent.Add(call);
		Debug.Log("Helpshift " + call + " (Helpshift stand-in): nothing to show");
	}
}
