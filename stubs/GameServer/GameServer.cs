// Stand-in for the game's server: an HttpListener on the URL of the setting, holding one player's state in memory,
// seeded from player.json. Each request is POST <url><endpoint> with a JSON object of parameters; the endpoint is a
// method of this class (JsonObject Endpoint(JsonObject request)) that answers from the state and changes it as the
// request says. The answer is that method's object plus "result_info" {err_code, set_time}.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>An error answer: the game reads the code from result_info.err_code.</summary>
	public class ServerError : Exception
	{
		public int Code { get; }
		public ServerError(int code, string message = "") : base(message) { Code = code; }
	}

	public partial class GameServer : IDisposable
	{
		private readonly HttpListener listener_ = new HttpListener();
		private readonly object lock_ = new object();

		/// <summary>The player's state: what the seed file holds, changed by the requests.</summary>
		public JsonObject State { get; private set; }

		public string Url { get; }

		private GameServer(string url)
		{
			Url = url;
			State = Seed();
		}

		public static JsonObject Seed()
		{
			using Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("player.json");
			using var reader = new StreamReader(s, Encoding.UTF8);
			return JsonNode.Parse(reader.ReadToEnd()).AsObject();
		}

		/// <summary>Starts listening on the URL (e.g. http://127.0.0.1:8080/).</summary>
		public static GameServer Start(string url)
		{
			var server = new GameServer(url);
			server.listener_.Prefixes.Add(url);
			server.listener_.Start();
			new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
			return server;
		}

		/// <summary>Puts the player's state back to the seed.</summary>
		public void ResetState()
		{
			lock (lock_) State = Seed();
		}

		public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		private void Loop()
		{
			while (listener_.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener_.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("[GameServer] " + e);
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string endpoint = context.Request.Url.AbsolutePath.Trim('/');
			string body;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			JsonObject answer = Handle(endpoint, string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body).AsObject());
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.StatusCode = answer["result_info"]["err_code"].GetValue<int>() == 404 ? 404 : 200;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>Runs one endpoint against the state and wraps its answer.</summary>
		public JsonObject Handle(string endpoint, JsonObject request)
		{
			MethodInfo m = GetType().GetMethod(endpoint, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(JsonObject) }, null);
			JsonObject answer;
			int code = 0;
			if (m == null || m.ReturnType != typeof(JsonObject))
			{
				answer = new JsonObject();
				code = 404;
			}
			else
			{
				lock (lock_)
				{
					try
					{
						answer = (JsonObject)m.Invoke(this, new object[] { request }) ?? new JsonObject();
					}
					catch (TargetInvocationException e) when (e.InnerException is ServerError error)
					{
						answer = new JsonObject();
						code = error.Code;
					}
				}
			}
			answer["result_info"] = new JsonObject { ["err_code"] = code, ["set_time"] = Now() };
			return answer;
		}

		public void Dispose()
		{
			listener_.Stop();
			listener_.Close();
		}
	}
}
