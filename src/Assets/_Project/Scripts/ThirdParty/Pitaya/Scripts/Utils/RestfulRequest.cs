/*
 * Holds an HTTP method, URL and body fixed at construction, plus a header dictionary that starts
 * empty; the dictionary itself stays mutable, so callers add headers after construction.
 */
using System.Collections.Generic;

namespace Pitaya.Utils
{
	/// <summary>An HTTP request to the game server.</summary>
	public class RestfulRequest
	{
		public RestfulRequest(string method, string url, string body)
		{
			this.method = method;
			this.url = url;
			this.body = body;
			headers = new Dictionary<string, string>();
		}

		public string method { get; private set; }

		public string url { get; private set; }

		public string body { get; private set; }

		public Dictionary<string, string> headers { get; private set; }
	}
}
