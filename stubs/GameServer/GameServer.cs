// Stand-in for the Hex4 game server (Pitaya): the HTTP side. It takes PitayaService's POSTs (a JSON body
// to <prefix><route>) one at a time, has Routes answer them, saves what changed, and serves the files
// beside the program (GET <prefix>files/<folder>/<file>, e.g. the notices' pictures). One log line a request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pitaya.Server
{
	/// <summary>
	/// Start runs Listen on a single background thread, which blocks in GetContext until Stop
	/// closes the listener; GetContext then throws, the loop returns, and Stop joins the thread.
	/// Serve strips the prefix path to get the route, sends GET files/ routes to ServeFile, and
	/// parses POST bodies into a JObject. Routes.Handle and ServerState.SaveChanged run together
	/// under _lock, and any exception they throw becomes a 500 Answer. Every reply, including 404s
	/// and 500s, goes out through Write.
	/// </summary>
	public class GameServer
	{
		private readonly object _lock = new object();
		private readonly ServerState _state;
		private readonly Routes _routes;
		private readonly string _filesFolder;
		private HttpListener _listener;
		private Thread _thread;
		private string _prefixPath;

		/// <summary>A server that keeps its players in dataFolder (made when missing).</summary>
		public GameServer(string dataFolder)
		{
			string programFolder = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
			_state = new ServerState(dataFolder);
			_routes = new Routes(_state, programFolder);
			_filesFolder = Path.Combine(programFolder, "files");
		}

		/// <summary>Listens on urlPrefix (e.g. "http://localhost:5080/pitaya/") until Stop.</summary>
		public void Start(string urlPrefix)
		{
			if (!urlPrefix.EndsWith("/"))
			{
				urlPrefix += "/";
			}
			_prefixPath = new Uri(urlPrefix).AbsolutePath;
			_listener = new HttpListener();
			_listener.Prefixes.Add(urlPrefix);
			_listener.Start();
			_thread = new Thread(Listen);
			_thread.IsBackground = true;
			_thread.Name = "GameServer";
			_thread.Start();
		}

		public void Stop()
		{
			if (_listener == null)
			{
				return;
			}
			_listener.Close();
			_thread.Join();
			_listener = null;
		}

		private void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					// closed
					return;
				}
				try
				{
					Serve(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("GAME SERVER : " + context.Request.Url + " -> 500: " + e.Message);
					try
					{
						Answer answer = Answer.Fail(500, e.Message);
						Write(context.Response, answer.httpStatus, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.body.ToString(Formatting.None)));
					}
					catch (Exception)
					{
						// the client went away
					}
				}
			}
		}

		private void Serve(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string route = (path.StartsWith(_prefixPath) ? path.Substring(_prefixPath.Length) : path).Trim('/');
			if (request.HttpMethod == "GET" && route.StartsWith("files/"))
			{
				ServeFile(context.Response, route);
				return;
			}

			Answer answer;
			JObject body = null;
			if (request.HttpMethod != "POST")
			{
				answer = Answer.Fail(405, request.HttpMethod + " " + route + ": the server takes POSTs");
			}
			else
			{
				string text;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					text = reader.ReadToEnd();
				}
				try
				{
					body = Routes.ParseJson(text) as JObject;
				}
				catch (JsonException)
				{
				}
				if (body == null)
				{
					answer = Answer.Fail(400, "the body is no JSON object: " + text);
				}
				else
				{
					lock (_lock)
					{
						try
						{
							answer = _routes.Handle(route, body);
							_state.SaveChanged();
						}
						catch (Exception e)
						{
							answer = Answer.Fail(500, route + ": " + e.Message);
						}
					}
				}
			}

			JValue sentId = body != null ? body["user_id"] as JValue : null;
			string userId = answer.userId ?? (sentId != null ? Convert.ToString(sentId.Value) : null);
			Console.WriteLine("GAME SERVER : " + route + " user " + (string.IsNullOrEmpty(userId) ? "-" : userId) + " -> " + answer.status);
			Write(context.Response, answer.httpStatus, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.body.ToString(Formatting.None)));
		}

		// files/<folder>/<file> beside the program; 404 when there is none
		private void ServeFile(HttpListenerResponse response, string route)
		{
			string[] parts = route.Split('/');
			string file = null;
			if (parts.Length == 3)
			{
				string folder = Uri.UnescapeDataString(parts[1]);
				string name = Uri.UnescapeDataString(parts[2]);
				if (IsFileName(folder) && IsFileName(name))
				{
					file = Path.Combine(_filesFolder, folder, name);
				}
			}
			if (file == null || !File.Exists(file))
			{
				Console.WriteLine("GAME SERVER : " + route + " -> 404");
				Answer answer = Answer.Fail(404, "no file " + route);
				Write(response, answer.httpStatus, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.body.ToString(Formatting.None)));
				return;
			}
			Console.WriteLine("GAME SERVER : " + route + " -> 200");
			string extension = Path.GetExtension(file).ToLowerInvariant();
			string type = extension == ".png" ? "image/png" : extension == ".jpg" || extension == ".jpeg" ? "image/jpeg" : "application/octet-stream";
			Write(response, 200, type, File.ReadAllBytes(file));
		}

		private static bool IsFileName(string name)
		{
			return name.Length > 0 && name != "." && name != ".." && name.IndexOfAny(new[] { '/', '\\' }) < 0;
		}

		private static void Write(HttpListenerResponse response, int status, string contentType, byte[] bytes)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}
	}
}
