// Stand-in for UnityEngine's WWW (Unity engine not available here).
namespace UnityEngine
{
	// There is no network here: a request is over at once, with no data (a coroutine yielding it goes on).
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url)
		{
			Debug.Log("WWW " + url + ": no network here");
		}

		public override bool keepWaiting { get { return false; } }

		public byte[] bytes { get { return new byte[0]; } }
	}
}
