// Test helpers: the host's scene against one in-process server stand-in, driven by the taps, calls
// and typing a player makes, with a fixed frame delta; and a second player acting over HTTP.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One signed-in game on the host's scene. Each game gets its own Facebook ids and data folder, so
/// the shared server holds nothing of another test's.
/// </summary>
public sealed class Play : IDisposable
{
	public static readonly GameServer.Server Server = StartServer();
	static int nextId = 7000;

	public readonly string Me, Friend, OtherFriend;

	/// <summary>
	/// Sets this game's settings (extra ones as NAME=value) and loads the scene; the game starts
	/// signing in on the first frame.
	/// </summary>
	public Play(params string[] settings)
	{
		Me = (nextId++).ToString();
		Friend = (nextId++).ToString();
		OtherFriend = (nextId++).ToString();
		foreach (string name in new[] { "UNITY_PLATFORM", "ADS_NO_FILL", "MIN_VERSION", "CURRENT_VERSION", "APP_VERSION" })
			Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("FB_USER_ID", Me);
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann");
		Environment.SetEnvironmentVariable("FB_FRIENDS", Friend + ":Bo," + OtherFriend + ":Cy");
		Environment.SetEnvironmentVariable("PLAYER_NAMES", Me + ":Ann," + Friend + ":Bo," + OtherFriend + ":Cy");
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Me);
		if (Directory.Exists(data)) Directory.Delete(data, true);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		foreach (string setting in settings)
		{
			string[] pair = setting.Split('=', 2);
			Environment.SetEnvironmentVariable(pair[0], pair[1]);
		}
		Start();
	}

	/// <summary>
	/// Loads the scene again, as a new start of the app with the same settings and data.
	/// </summary>
	public void Start()
	{
		EngineLoop.Reset();
		// A new start of the app, as a new process, begins with no handlers on the static events.
		foreach (Type type in typeof(GraphAPI).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
		SceneBuilder.Build();
	}

	public void Dispose() => EngineLoop.Reset();

	static GameServer.Server StartServer()
	{
		var server = new GameServer.Server();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		return server;
	}

	#region Frames

	/// <summary>
	/// Runs frames until the condition holds; replies from the server come in real time.
	/// </summary>
	public void Until(Func<bool> condition, string what)
	{
		var clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > 15) Assert.Fail("Never happened: " + what + "\nScreen:\n" + Screen);
			EngineLoop.Tick(1f / 30f);
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Runs frames until the player sees the text.
	/// </summary>
	public void See(string text) => Until(() => Screen.Contains(text), "seeing \"" + text + "\"");

	/// <summary>
	/// Runs the given seconds of game time.
	/// </summary>
	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 30f)
		{
			EngineLoop.Tick(1f / 30f);
			Thread.Sleep(1);
		}
	}

	public string Screen => SceneInput.ScreenText();

	public void SignIn() => See("[button] inviteButton");

	/// <summary>
	/// Runs frames until the server holds this player's push token, so pushes reach the game.
	/// </summary>
	public void PushTokenSent()
	{
		var me = new Opponent(Me);
		Until(() => ((string)me.Send("PATCH", "/user", new JObject())["pushToken"]).Length > 0, "the push token on the server");
	}

	#endregion

	#region Player input

	public void Tap(string name) => SceneInput.Tap(name);

	public object Call(string name, string method, string arg = null) => SceneInput.Call(name, method, arg);

	public void Type(string name, string text) => SceneInput.Type(name, text);

	public void Scroll(string name, float position) => SceneInput.Scroll(name, position);

	/// <summary>
	/// Taps the prompt's button that reads the label.
	/// </summary>
	public void Answer(string label)
	{
		See("/label: " + label);
		string line = Screen.Split('\n').First(l => l.StartsWith("Scene/PromptPanelManager/") && l.EndsWith("/label: " + label));
		Tap(line.Split('/')[^2]);
	}

	public static T Find<T>(string name) where T : Component => SceneInput.Find(name).GetComponent<T>();

	/// <summary>
	/// Taps the match list's row of the opponent, once it shows.
	/// </summary>
	public void TapRow(string opponent = "Bo")
	{
		See("[Match Cell] " + opponent + "/matchInfo");
		Call("[Match Cell] " + opponent, "OnClick");
	}

	/// <summary>
	/// Opens the match with the opponent, past the tutorial of the first match opened.
	/// </summary>
	public void OpenMatch()
	{
		TapRow();
		See("[button] gotItButton");
		Tap("gotItButton");
	}

	/// <summary>
	/// Bo invites the player and both choose: Bo the first candidate, the player the second.
	/// </summary>
	public long StartedMatch(Opponent bo)
	{
		long matchId = (long)bo.Invite(Me)["id"];
		bo.Choose(matchId, 0);
		new Opponent(Me).Choose(matchId, 1, "challengerCandidate");
		return matchId;
	}

	#endregion
}

/// <summary>
/// What the game prints to standard output (log lines, analytics, URLs) while it lives.
/// </summary>
public sealed class Printed : IDisposable
{
	readonly TextWriter original = Console.Out;
	readonly StringWriter copy = new StringWriter();

	public Printed() => Console.SetOut(TextWriter.Synchronized(copy));

	public string Text => copy.ToString();

	public void Dispose() => Console.SetOut(original);
}

/// <summary>
/// Stands in for the game's remote hosts while it lives: a request whose last path part is a
/// status of 400 or more gets that status, any other the fallback status. Keeps "path body" of each.
/// </summary>
public sealed class StatusServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string previousUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
	readonly int fallback;
	public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

	public StatusServer(int fallback = 200)
	{
		this.fallback = fallback;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		Task.Run(Serve);
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			Requests.Enqueue(context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
			int.TryParse(context.Request.Url.Segments[^1], out int status);
			context.Response.StatusCode = status >= 400 ? status : fallback;
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", previousUrl);
		listener.Close();
	}
}

/// <summary>
/// The opponent, playing through the server's routes as their own game would.
/// </summary>
public sealed class Opponent
{
	static readonly HttpClient http = new HttpClient();
	readonly string token;
	public readonly long Id;

	public Opponent(string fbUserId)
	{
		JObject reply = Send("POST", "/user/login", new JObject { ["fbUserID"] = fbUserId, ["fbToken"] = "t" });
		token = (string)reply["token"];
		Id = (long)reply["user"]["id"];
	}

	public JObject Send(string method, string path, JObject body = null)
	{
		var request = new HttpRequestMessage(method == "GET" ? HttpMethod.Get : HttpMethod.Post, Play.Server.Url + path);
		if (method != "GET" && method != "POST") request.Headers.Add("X-HTTP-Method-Override", method);
		if (token != null) request.Headers.Add("Authorization", "Token " + token);
		if (body != null) request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
		HttpResponseMessage response = http.Send(request);
		string text = response.Content.ReadAsStringAsync().Result;
		Assert.True(response.IsSuccessStatusCode, method + " " + path + ": " + (int)response.StatusCode + " " + text);
		return JObject.Parse(text);
	}

	/// <summary>
	/// Invites the player to a new match and returns it.
	/// </summary>
	public JObject Invite(string fbRecipientId) =>
		(JObject)Send("POST", "/match", new JObject { ["data"] = new JArray(new JObject { ["fbRecipientID"] = fbRecipientId, ["fbRequestID"] = "1" }) })["data"][0];

	public JObject Match(long matchId) => Send("GET", "/match/" + matchId);

	/// <summary>
	/// Picks the candidate at the index as this side's secret friend and returns its id.
	/// </summary>
	public long Choose(long matchId, int index, string side = "creatorCandidate")
	{
		long id = (long)Candidates(matchId)[index]["id"];
		Send("PATCH", "/match/" + matchId, new JObject { [side] = id });
		return id;
	}

	public JObject Ask(long matchId, string question) =>
		Send("POST", "/match/" + matchId + "/event", new JObject { ["type"] = "question", ["question"] = question });

	public JObject Reply(long matchId, long eventId, string answer) =>
		Send("PATCH", "/match/" + matchId + "/event/" + eventId, new JObject { ["type"] = "answer", ["answer"] = answer });

	public JObject Chat(long matchId, string text) =>
		Send("POST", "/match/" + matchId + "/event", new JObject { ["type"] = "chat", ["chat"] = text });

	/// <summary>
	/// Guesses the candidate at the index as the other side's secret friend.
	/// </summary>
	public JObject Guess(long matchId, int index) =>
		Send("POST", "/match/" + matchId + "/event", new JObject { ["type"] = "guess", ["guess"] = Candidates(matchId)[index]["id"] });

	public JArray Candidates(long matchId) => (JArray)Send("GET", "/match/" + matchId + "/candidates")["data"];
}
