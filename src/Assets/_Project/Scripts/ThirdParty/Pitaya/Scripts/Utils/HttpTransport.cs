using System;
using System.Collections.Generic;

namespace Pitaya.Utils
{
	/// <summary>The transport here: there is no game server to reach, so every request is answered, in a
	/// later frame as a network answer would be, with no connection (no headers, no body).</summary>
	public class NoConnectionTransport : IRestfulTransport
	{
		public const string NO_CONNECTION = "no connection";

		public void Send(RestfulRequest request, Action<RestfulResponse> onResponse)
		{
			UnityEngine.Debug.Log("PITAYA : " + request.method + " " + request.url + " : " + NO_CONNECTION);
			Alsanor.Hex4.Loom.QueueOnMainThread(() => onResponse(new RestfulResponse(new Dictionary<string, string>(), new byte[0], NO_CONNECTION)));
		}
	}
}
