using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Pitaya.Utils
{
	/// <summary>The transport to the game server: each request goes over HTTP, and its answer is handed back
	/// on the main thread (Loom) in a later frame, as a network answer comes. No answer (nothing listening)
	/// is no connection (no headers, no body); an answer that is no success is an error of its status line.</summary>
	public class HttpTransport : IRestfulTransport
	{
		public const string NO_CONNECTION = "no connection";

		/// <summary>
		/// One client serves every request. A request unanswered after 10 seconds throws
		/// TaskCanceledException, which is reported as no connection.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public void Send(RestfulRequest request, Action<RestfulResponse> onResponse)
		{
			RestfulResponse response;
			try
			{
				var message = new HttpRequestMessage(new HttpMethod(request.method), request.url);
				if (request.method == "POST")
				{
					// Only POST sends a body, as UTF-8 JSON.
					message.Content = new StringContent(request.body, Encoding.UTF8, "application/json");
				}
				if (request.headers != null)
				{
					foreach (var header in request.headers)
					{
						// Headers the request refuses, such as Content-Type, go onto the content
						// instead. Remove first so they replace StringContent's own value; without
						// a body they are dropped.
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
						{
							message.Content.Headers.Remove(header.Key);
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				using (HttpResponseMessage answer = _client.Send(message))
				{
					var headers = new Dictionary<string, string>();
					// For example "HTTP/1.1 404 Not Found"; this is the error text of any
					// non-success answer.
					headers["STATUS"] = "HTTP/" + answer.Version + " " + (int)answer.StatusCode + " " + answer.ReasonPhrase;
					foreach (var header in answer.Headers)
					{
						// Several values are joined with commas; content headers are not copied.
						headers[header.Key] = string.Join(",", header.Value);
					}
					byte[] bytes = answer.Content.ReadAsByteArrayAsync().Result;
					response = new RestfulResponse(headers, bytes, answer.IsSuccessStatusCode ? null : headers["STATUS"]);
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				UnityEngine.Debug.Log("PITAYA : " + request.method + " " + request.url + " : " + NO_CONNECTION);
				response = new RestfulResponse(new Dictionary<string, string>(), new byte[0], NO_CONNECTION);
			}
			// The answer always runs on the main thread, failures included. Any other exception
			// leaves Send without calling onResponse.
			Alsanor.Hex4.Loom.QueueOnMainThread(() => onResponse(response));
		}
	}
}
