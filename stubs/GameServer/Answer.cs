// Stand-in for the Hex4 game server (Pitaya): an answer as PitayaService reads it, the JSON body
// {"status": ..., "content": ...} (or {"status": ..., "error": ...}) and the HTTP status it goes with.
using Newtonsoft.Json.Linq;

namespace Pitaya.Server
{
	public class Answer
	{
		private const int HTTP_OK = 200;

		/// <summary>An answer of that status (HTTP 200: the callers read the status from the body).</summary>
		public Answer(int status, JToken content)
		{
			httpStatus = HTTP_OK;
			this.status = status;
			body = new JObject();
			body["status"] = status;
			if (content != null)
			{
				body["content"] = content;
			}
		}

		public int httpStatus { get; private set; }

		public int status { get; private set; }

		public JObject body { get; private set; }

		// the player the answer is for (the request's log line)
		public string userId { get; set; }

		public static Answer Ok(JToken content)
		{
			return new Answer(200, content);
		}

		/// <summary>A refusal that the callers understand by its status (HTTP 200).</summary>
		public static Answer Refuse(int status, string error)
		{
			var answer = new Answer(status, null);
			answer.body["error"] = error;
			return answer;
		}

		/// <summary>A refusal with the same HTTP status: a request the server cannot take (400, 404, 405, 500), or
		/// a refused receipt (its caller reads the HTTP status).</summary>
		public static Answer Fail(int status, string error)
		{
			Answer answer = Refuse(status, error);
			answer.httpStatus = status;
			return answer;
		}
	}
}
