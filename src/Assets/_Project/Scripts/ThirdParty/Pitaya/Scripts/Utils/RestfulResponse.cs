using System.Collections.Generic;

namespace Pitaya.Utils
{
	/// <summary>What came back for a request: the response headers (the status line under "STATUS", e.g.
	/// "HTTP/1.1 200 OK"), the body, or the error when no answer came (headers empty, body empty).</summary>
	public class RestfulResponse
	{
		public RestfulResponse(Dictionary<string, string> headers, byte[] bytes, string error)
		{
			this.headers = headers;
			this.bytes = bytes;
			this.error = error;
		}

		public Dictionary<string, string> headers { get; private set; }

		public byte[] bytes { get; private set; }

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}

		public string error { get; private set; }
	}
}
