// Stand-in for the game's web server: plain, every state in memory (users, tokens, matches, events,
// push queues), each answer computed from the requests received. An HttpListener on 127.0.0.1; the
// host and the tests start it in-process on a free port, Program.Main runs it alone.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server : IDisposable
	{
		#region State

		class User
		{
			public long Id;
			public string FbUserID, Name, PushToken = "", CreatedAt, UpdatedAt;
			public long Badge;
			public List<JObject> Pushes = new List<JObject>(); // handed to the current PushToken
		}

		class Candidate
		{
			public long Id;
			public string Name;
		}

		class Event
		{
			public long Id, Match, Sender;
			public string Type, Chat = "", Question = "", Answer = "", Guess = "", CreatedAt, UpdatedAt;
		}

		class Match
		{
			public long Id, CreatorBoardMask, ChallengerBoardMask, Winner;
			public User Creator, Challenger;
			public string FbRecipientID, FbRequestID, EndState = "notEnded", CreatedAt, UpdatedAt;
			public List<Candidate> Candidates;
			public Candidate CreatorCandidate, ChallengerCandidate;
			public List<Event> Events = new List<Event>();
			public HashSet<long> DeletedBy = new HashSet<long>();
		}

		class HttpError : Exception
		{
			public int Status;
			public HttpError(int status, string message) : base(message) { Status = status; }
		}

		readonly object gate = new object();
		readonly List<User> users = new List<User>();
		readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
		readonly Dictionary<long, Match> matches = new Dictionary<long, Match>();
		readonly List<string> candidateNames;
		long nextUser, nextMatch, nextEvent;

		readonly int port;
		HttpListener listener;

		/// <summary>A 1×1 white PNG, answered for every picture.</summary>
		static readonly byte[] Png = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mP4DwQACfsD/Wj6HMwAAAAASUVORK5CYII=");

		/// <summary>When set, one line per request is written here.</summary>
		public TextWriter Log;

		public string Url { get; }

		#endregion

		#region Start and stop

		/// <summary>Port 0 picks a free loopback port now, so Url is known before Start.</summary>
		public Server(int port = 0)
		{
			this.port = port != 0 ? port : FreePort();
			Url = "http://127.0.0.1:" + this.port;
			candidateNames = LoadCandidateNames();
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int free = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return free;
		}

		public void Start()
		{
			if (listener != null) return;
			// The listener's own I/O runs on the thread pool; a host that blocks pool threads while
			// it waits for replies would otherwise hold them back for seconds.
			ThreadPool.GetMinThreads(out int workers, out int io);
			if (workers < 32 || io < 32) ThreadPool.SetMinThreads(Math.Max(workers, 32), Math.Max(io, 32));
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			var loop = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
			loop.Start();
		}

		public void Dispose()
		{
			var l = listener;
			listener = null;
			if (l == null) return;
			try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
		}

		void AcceptLoop()
		{
			var l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { break; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		static List<string> LoadCandidateNames()
		{
			string text = null;
			foreach (string dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Server).Assembly.Location) })
			{
				string file = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "candidates.txt");
				if (file != null && File.Exists(file)) { text = File.ReadAllText(file); break; }
			}
			if (text == null)
			{
				using (Stream s = typeof(Server).Assembly.GetManifestResourceStream("GameServer.candidates.txt"))
				using (var r = new StreamReader(s)) text = r.ReadToEnd();
			}
			return text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
		}

		#endregion

		#region HTTP

		void Handle(HttpListenerContext ctx)
		{
			int status = 200;
			string contentType = "application/json; charset=utf-8";
			byte[] body;
			string method = ctx.Request.HttpMethod.ToUpperInvariant();
			string path = ctx.Request.Url.AbsolutePath;
			try
			{
				string over = ctx.Request.Headers["X-HTTP-Method-Override"];
				if (method == "POST" && !string.IsNullOrWhiteSpace(over)) method = over.Trim().ToUpperInvariant();
				if (path.Length > 1) path = path.TrimEnd('/');

				if (method == "GET" && (path.EndsWith("/picture") || path.StartsWith("/img/")))
				{
					body = Png;
					contentType = "image/png";
				}
				else
				{
					string text;
					using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
					JToken reply;
					lock (gate) reply = Route(method, path, ctx.Request.QueryString, ctx.Request.Headers["Authorization"], text);
					body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
				}
			}
			catch (HttpError e)
			{
				status = e.Status;
				body = Encoding.UTF8.GetBytes(new JObject { ["error"] = e.Message }.ToString(Formatting.None));
			}
			catch (Exception e)
			{
				status = 500;
				body = Encoding.UTF8.GetBytes(new JObject { ["error"] = e.Message }.ToString(Formatting.None));
			}

			Log?.WriteLine("{0} {1} -> {2}", method, ctx.Request.Url.PathAndQuery, status);
			try
			{
				ctx.Response.StatusCode = status;
				// A fresh connection per request: a kept-alive one may be dropped by the listener
				// just as the client reuses it.
				ctx.Response.KeepAlive = false;
				ctx.Response.ContentType = contentType;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { } // the client went away
		}

		static JObject ParseBody(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return new JObject();
			try
			{
				using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
				{
					JToken token = JToken.ReadFrom(reader);
					while (reader.Read())
						if (reader.TokenType != JsonToken.Comment) throw new JsonReaderException("trailing text");
					if (token is JObject o) return o;
				}
			}
			catch (JsonException) { }
			throw new HttpError(400, "The body is not a JSON object.");
		}

		/// <summary>Which route; the ones past login need the caller's token.</summary>
		JToken Route(string method, string path, NameValueCollection query, string auth, string text)
		{
			if (method == "GET" && path.EndsWith("config.json")) return Config();
			if (method == "GET" && path == "/push") return TakePushes(query["token"]);
			if (method == "POST" && path == "/user/login") return Login(ParseBody(text));

			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 1 && parts[0] == "user" && method == "PATCH")
				return UpdateUser(Caller(auth), ParseBody(text));
			if (parts.Length == 2 && parts[0] == "user" && parts[1] == "clear-badge" && method == "POST")
				return ClearBadge(Caller(auth));
			if (parts.Length == 0 || parts[0] != "match") throw NotFound();

			if (parts.Length == 1)
			{
				if (method == "GET") return ListMatches(Caller(auth), query);
				if (method == "POST") return CreateMatches(Caller(auth), ParseBody(text));
				throw NotFound();
			}
			if (!long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out long matchId)) throw NotFound();
			string sub = parts.Length > 2 ? parts[2] : null;
			bool known =
				(parts.Length == 2 && (method == "GET" || method == "PATCH" || method == "DELETE")) ||
				(parts.Length == 3 && (sub == "possible-candidates" || sub == "candidates") && method == "GET") ||
				(parts.Length == 3 && sub == "event" && (method == "GET" || method == "POST")) ||
				(parts.Length == 3 && sub == "resign" && method == "POST") ||
				(parts.Length == 4 && sub == "event" && method == "PATCH");
			if (!known) throw NotFound();

			User me = Caller(auth);
			if (!matches.TryGetValue(matchId, out Match m)) throw new HttpError(404, "No such match.");
			if (m.Creator != me && m.Challenger != me) throw new HttpError(403, "You are not in this match.");

			if (parts.Length == 2)
			{
				if (method == "GET") return MatchJson(m, me);
				if (method == "PATCH") return UpdateMatch(me, m, ParseBody(text));
				m.DeletedBy.Add(me.Id);
				return new JObject { ["status"] = "Match deleted successfully" };
			}
			if (sub == "possible-candidates" || sub == "candidates")
				return new JObject { ["data"] = new JArray(m.Candidates.Select(c => CandidateJson(c, m))) };
			if (sub == "resign") return Resign(me, m);
			if (parts.Length == 4)
			{
				if (!long.TryParse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture, out long eventId)) throw NotFound();
				return AnswerQuestion(me, m, eventId, ParseBody(text));
			}
			if (method == "GET") return ListEvents(m, query);
			return PostEvent(me, m, ParseBody(text));
		}

		static HttpError NotFound() => new HttpError(404, "No such route.");

		User Caller(string auth)
		{
			const string prefix = "Token ";
			if (auth != null && auth.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) &&
				tokens.TryGetValue(auth.Substring(prefix.Length).Trim(), out User u))
				return u;
			throw new HttpError(401, "A valid token is needed.");
		}

		#endregion

		#region Config, users and pushes

		JToken Config()
		{
			string min = Setting("MIN_VERSION", "1.0.0"), current = Setting("CURRENT_VERSION", "1.0.0");
			JObject VersionNode() => new JObject
			{
				["storeURL"] = "http://www.gamesite.example/download",
				["currentVersion"] = current,
				["minVersion"] = min
			};
			JObject ShareNode() => new JObject
			{
				["message"] = "Can you guess which friend I picked? Come and play!",
				["url"] = "http://www.gamesite.example"
			};
			return new JObject
			{
				["data"] = new JObject
				{
					["baseURL"] = Url,
					["howToURL"] = "http://www.gamesite.example/how-to-play.html",
					["version"] = new JObject { ["android"] = VersionNode(), ["ios"] = VersionNode() },
					["shareMessage"] = new JObject { ["ios"] = ShareNode(), ["android"] = ShareNode() }
				}
			};
		}

		static string Setting(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrWhiteSpace(v) ? fallback : v.Trim();
		}

		/// <summary>The name PLAYER_NAMES ("1001:Ann,1002:Bo") gives this Facebook id, or null.</summary>
		static string NameFromSettings(string fbUserID)
		{
			foreach (string pair in Setting("PLAYER_NAMES", "").Split(','))
			{
				int colon = pair.IndexOf(':');
				if (colon > 0 && pair.Substring(0, colon).Trim() == fbUserID && pair.Substring(colon + 1).Trim().Length > 0)
					return pair.Substring(colon + 1).Trim();
			}
			return null;
		}

		JToken Login(JObject body)
		{
			string fb = Str(body, "fbUserID").Trim();
			if (fb.Length == 0) return new JObject { ["reason"] = "No Facebook user id was sent with the login." };

			string now = Now();
			string name = NameFromSettings(fb);
			User u = users.FirstOrDefault(x => x.FbUserID == fb);
			if (u == null)
			{
				u = new User { Id = ++nextUser, FbUserID = fb, Name = name ?? "Player " + fb, CreatedAt = now, UpdatedAt = now };
				users.Add(u);
			}
			else if (name != null && name != u.Name)
			{
				u.Name = name;
				u.UpdatedAt = now;
			}

			// The invites sent to this user before it existed: it joins them as challenger.
			foreach (Match m in matches.Values)
				if (m.Challenger == null && m.FbRecipientID == fb && m.Creator != u && m.EndState == "notEnded")
				{
					m.Challenger = u;
					m.UpdatedAt = now;
				}

			string token = Guid.NewGuid().ToString("N");
			tokens[token] = u;
			return new JObject { ["token"] = token, ["user"] = UserJson(u) };
		}

		JToken UpdateUser(User me, JObject body)
		{
			if (body["pushToken"] != null)
			{
				string token = Str(body, "pushToken").Trim();
				if (token.Length > 0)
					foreach (User other in users.Where(x => x != me && x.PushToken == token)) other.PushToken = "";
				me.PushToken = token;
				me.UpdatedAt = Now();
			}
			return UserJson(me);
		}

		JToken ClearBadge(User me)
		{
			me.Badge = 0;
			me.UpdatedAt = Now();
			return UserJson(me);
		}

		void Push(User to, Match m, string type, string alert)
		{
			if (to == null) return;
			// The queue is the device token's: a user with none yet has nowhere to be reached.
			if (to.PushToken.Length > 0) to.Pushes.Add(new JObject { ["match"] = m.Id.ToString(CultureInfo.InvariantCulture), ["type"] = type, ["alert"] = alert });
			to.Badge++;
		}

		/// <summary>Hands over and clears the queue of the user whose push token this is.</summary>
		JToken TakePushes(string token)
		{
			var data = new JArray();
			User u = string.IsNullOrEmpty(token) ? null : users.FirstOrDefault(x => x.PushToken == token);
			if (u != null)
			{
				foreach (JObject p in u.Pushes) data.Add(p);
				u.Pushes.Clear();
			}
			return new JObject { ["data"] = data };
		}

		#endregion

		#region Matches

		JToken ListMatches(User me, NameValueCollection query)
		{
			string requestId = query["fbRquestID"] ?? query["fbRequestID"];
			string state = query["state"];
			var list = matches.Values
				.Where(m => (m.Creator == me || m.Challenger == me) && !m.DeletedBy.Contains(me.Id))
				.Where(m => string.IsNullOrEmpty(requestId) || m.FbRequestID == requestId)
				.Where(m => string.IsNullOrEmpty(state) || m.EndState == state || UserState(m, me) == state)
				.OrderByDescending(m => m.Id);
			return new JObject { ["data"] = new JArray(list.Select(m => MatchJson(m, me))) };
		}

		JToken CreateMatches(User me, JObject body)
		{
			if (!(body["data"] is JArray items)) throw new HttpError(400, "data must be a list of invites.");
			foreach (JToken item in items)
				if (!(item is JObject o) || Str(o, "fbRecipientID").Trim().Length == 0)
					throw new HttpError(400, "Each invite needs an fbRecipientID.");

			var created = new JArray();
			foreach (JObject item in items)
			{
				string now = Now();
				var m = new Match
				{
					Id = ++nextMatch,
					Creator = me,
					FbRecipientID = Str(item, "fbRecipientID").Trim(),
					FbRequestID = Str(item, "fbRequestID").Trim(),
					CreatedAt = now,
					UpdatedAt = now
				};
				m.Candidates = DealCandidates(m.Id);
				User recipient = users.FirstOrDefault(x => x.FbUserID == m.FbRecipientID);
				if (recipient != null && recipient != me)
				{
					m.Challenger = recipient;
					Push(recipient, m, "invite", me.Name + " invited you to play!");
				}
				matches[m.Id] = m;
				created.Add(MatchJson(m, me));
			}
			return new JObject { ["data"] = created };
		}

		/// <summary>Up to 20 names of the data file, a different run of them for each match.</summary>
		List<Candidate> DealCandidates(long matchId)
		{
			int n = candidateNames.Count, count = Math.Min(20, n);
			int start = (int)((matchId - 1) * 7 % n);
			return Enumerable.Range(0, count)
				.Select(i => (start + i) % n)
				.Select(k => new Candidate { Id = k + 1, Name = candidateNames[k] })
				.ToList();
		}

		/// <summary>PATCH: a candidate choice and/or a board mask, each for the caller's own side.</summary>
		JToken UpdateMatch(User me, Match m, JObject body)
		{
			bool creator = m.Creator == me;
			bool any = false;
			foreach (string side in new[] { "creator", "challenger" })
			{
				bool mine = (side == "creator") == creator;
				if (body[side + "Candidate"] != null)
				{
					if (!mine) throw new HttpError(403, "That is the other player's side.");
					if (m.EndState != "notEnded") throw new HttpError(403, "The match is over.");
					if ((creator ? m.CreatorCandidate : m.ChallengerCandidate) != null) throw new HttpError(403, "Your player is already chosen.");
					long id = Long(body[side + "Candidate"]);
					Candidate c = m.Candidates.FirstOrDefault(x => x.Id == id) ?? throw new HttpError(400, "Not one of this match's candidates.");
					if (creator) m.CreatorCandidate = c; else m.ChallengerCandidate = c;
					Push(Opponent(m, me), m, "silent", me.Name + " chose their player");
					any = true;
				}
				if (body[side + "BoardMask"] != null)
				{
					if (!mine) throw new HttpError(403, "That is the other player's board.");
					long mask = Long(body[side + "BoardMask"]);
					if (creator) m.CreatorBoardMask = mask; else m.ChallengerBoardMask = mask;
					any = true;
				}
			}
			if (!any) throw new HttpError(400, "Nothing to change.");
			m.UpdatedAt = Now();
			JObject reply = MatchJson(m, me);
			reply["state"] = m.EndState;
			return reply;
		}

		JToken Resign(User me, Match m)
		{
			if (m.EndState != "notEnded") throw new HttpError(403, "The match is over.");
			bool reject = m.Challenger == me && m.ChallengerCandidate == null;
			User other = Opponent(m, me);
			m.EndState = reject ? "rejected" : "resigned";
			m.Winner = other?.Id ?? 0;
			m.UpdatedAt = Now();
			Push(other, m, "resign", reject ? me.Name + " declined your invite" : me.Name + " resigned");
			JObject reply = MatchJson(m, me);
			reply["state"] = m.EndState;
			reply["creatorPlayerToken"] = "";
			reply["challengerPlayerToken"] = "";
			return reply;
		}

		static User Opponent(Match m, User me) => m.Creator == me ? m.Challenger : m.Creator;

		static bool Playable(Match m) => m.CreatorCandidate != null && m.ChallengerCandidate != null;

		/// <summary>The latest question or guess events, newest first.</summary>
		static List<Event> LatestQuestions(Match m) =>
			m.Events.Where(e => e.Type == "question" || e.Type == "guess").OrderByDescending(e => e.Id).Take(2).ToList();

		static string UserState(Match m, User me)
		{
			if (m.EndState != "notEnded") return "ended";
			if (m.Challenger == null) return "invited";
			bool chose = (m.Creator == me ? m.CreatorCandidate : m.ChallengerCandidate) != null;
			if (!chose) return "yourTurn";
			if (!Playable(m)) return "theirTurn";
			Event latest = LatestQuestions(m).FirstOrDefault();
			return latest != null && latest.Sender == me.Id ? "theirTurn" : "yourTurn";
		}

		static string ResignOption(Match m, User me)
		{
			if (m.EndState != "notEnded") return "delete";
			if (m.Challenger == me && m.ChallengerCandidate == null) return "reject";
			return "resign";
		}

		#endregion

		#region Events

		JToken ListEvents(Match m, NameValueCollection query)
		{
			int total = m.Events.Count;
			int limit = Count(query["limit"], total), skip = Count(query["skip"], 0);
			var page = m.Events.OrderByDescending(e => e.Id).Skip(skip).Take(limit);
			return new JObject
			{
				["data"] = new JArray(page.Select(EventJson)),
				["paging"] = new JObject { ["limit"] = limit, ["skip"] = skip, ["total"] = total }
			};
		}

		static int Count(string value, int fallback)
		{
			if (string.IsNullOrEmpty(value)) return fallback;
			if (int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out int n)) return n;
			throw new HttpError(400, "limit and skip must be whole numbers.");
		}

		/// <summary>A question (caller's turn), a guess (playable match; it ends the match) or a chat.</summary>
		JToken PostEvent(User me, Match m, JObject body)
		{
			string type = Str(body, "type").Trim();
			User other = Opponent(m, me);
			bool open = m.EndState == "notEnded";
			string now = Now();
			var e = new Event { Id = nextEvent + 1, Match = m.Id, Sender = me.Id, Type = type, CreatedAt = now, UpdatedAt = now };
			string alert;
			switch (type)
			{
				case "chat":
					e.Chat = Str(body, "chat");
					if (e.Chat.Trim().Length == 0) throw new HttpError(400, "An empty chat.");
					alert = me.Name + ": \"" + e.Chat + "\"";
					break;
				case "question":
					if (!open || UserState(m, me) != "yourTurn" || !Playable(m)) throw new HttpError(403, "It is not your turn to ask.");
					e.Question = Str(body, "question");
					if (e.Question.Trim().Length == 0) throw new HttpError(400, "An empty question.");
					alert = me.Name + " asked: " + e.Question;
					break;
				case "guess":
					if (!open || !Playable(m)) throw new HttpError(403, "No guess can be made now.");
					long guess = Long(body["guess"]);
					e.Guess = guess.ToString(CultureInfo.InvariantCulture);
					Candidate theirs = m.Creator == me ? m.ChallengerCandidate : m.CreatorCandidate;
					m.EndState = "ended";
					m.Winner = guess == theirs.Id ? me.Id : other.Id;
					alert = me.Name + " made a guess";
					break;
				default:
					throw new HttpError(400, "type must be question, chat or guess.");
			}
			nextEvent = e.Id;
			m.Events.Add(e);
			m.UpdatedAt = now;
			Push(other, m, type, alert);
			return EventJson(e);
		}

		/// <summary>The asker's opponent answers a question once; the reply is the question event, answered.</summary>
		JToken AnswerQuestion(User me, Match m, long eventId, JObject body)
		{
			Event e = m.Events.FirstOrDefault(x => x.Id == eventId) ?? throw new HttpError(404, "No such event.");
			string type = Str(body, "type").Trim();
			if (type.Length > 0 && type != "answer") throw new HttpError(400, "type must be answer.");
			if (e.Type != "question") throw new HttpError(403, "Only a question takes an answer.");
			if (e.Sender == me.Id) throw new HttpError(403, "The asker's opponent answers.");
			if (e.Answer.Length > 0 || m.EndState != "notEnded") throw new HttpError(403, "That question cannot be answered now.");
			string answer = Str(body, "answer").Trim().ToLowerInvariant();
			if (answer != "yes" && answer != "no") throw new HttpError(400, "answer must be yes or no.");
			e.Answer = answer;
			e.UpdatedAt = m.UpdatedAt = Now();
			return EventJson(e);
		}

		#endregion

		#region JSON shapes (the field names of the game's JSON classes)

		static JObject UserJson(User u) => new JObject
		{
			["name"] = u.Name,
			["fbUserID"] = u.FbUserID,
			["pushToken"] = u.PushToken,
			["badge"] = u.Badge,
			["id"] = u.Id,
			["createdAt"] = u.CreatedAt,
			["updatedAt"] = u.UpdatedAt
		};

		static JObject PlayerJson(User u) => new JObject
		{
			["name"] = u?.Name ?? "",
			["fbUserID"] = u?.FbUserID ?? "",
			["id"] = u?.Id ?? 0,
			["createdAt"] = u?.CreatedAt ?? "",
			["updatedAt"] = u?.UpdatedAt ?? ""
		};

		JObject CandidateJson(Candidate c, Match m) => new JObject
		{
			["name"] = c?.Name ?? "",
			["imageURL"] = c == null ? "" : Url + "/img/" + c.Id + ".png",
			["id"] = c?.Id ?? 0,
			["createdAt"] = c == null ? "" : m.CreatedAt,
			["updatedAt"] = c == null ? "" : m.CreatedAt
		};

		static JObject RecentJson(Event e) => new JObject
		{
			["type"] = e?.Type ?? "",
			["question"] = e?.Question ?? "",
			["answer"] = e?.Answer ?? "",
			["id"] = e?.Id ?? 0,
			["createdAt"] = e?.CreatedAt ?? "",
			["updatedAt"] = e?.UpdatedAt ?? "",
			["sender"] = e?.Sender ?? 0,
			["guess"] = e == null || e.Guess.Length == 0 ? 0 : long.Parse(e.Guess, CultureInfo.InvariantCulture)
		};

		static JObject EventJson(Event e) => new JObject
		{
			["type"] = e.Type,
			["sender"] = e.Sender,
			["match"] = e.Match,
			["chat"] = e.Chat,
			["question"] = e.Question,
			["answer"] = e.Answer,
			["guess"] = e.Guess,
			["id"] = e.Id,
			["createdAt"] = e.CreatedAt,
			["updatedAt"] = e.UpdatedAt
		};

		/// <summary>The whole match as the caller sees it; every nested node present.</summary>
		JObject MatchJson(Match m, User me)
		{
			List<Event> latest = LatestQuestions(m);
			return new JObject
			{
				["creator"] = PlayerJson(m.Creator),
				["challenger"] = PlayerJson(m.Challenger),
				["mostRecentQuestion"] = RecentJson(latest.ElementAtOrDefault(0)),
				["winner"] = m.Winner,
				["secondMostRecentQuestion"] = RecentJson(latest.ElementAtOrDefault(1)),
				["creatorCandidate"] = CandidateJson(m.CreatorCandidate, m),
				["challengerCandidate"] = CandidateJson(m.ChallengerCandidate, m),
				["creatorBoardMask"] = m.CreatorBoardMask,
				["challengerBoardMask"] = m.ChallengerBoardMask,
				["fbRecipientID"] = m.FbRecipientID,
				["fbRequestID"] = m.FbRequestID,
				["endState"] = m.EndState,
				["id"] = m.Id,
				["createdAt"] = m.CreatedAt,
				["updatedAt"] = m.UpdatedAt,
				["userState"] = UserState(m, me),
				["userResignOption"] = ResignOption(m, me)
			};
		}

		/// <summary>A body value as text; "" when absent or null.</summary>
		static string Str(JObject o, string key)
		{
			JToken t = o[key];
			if (t == null || t.Type == JTokenType.Null) return "";
			if (t is JValue v) return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
			throw new HttpError(400, key + " must be a plain value.");
		}

		/// <summary>A body value as a whole number (a JSON number or numeric text), else 400.</summary>
		static long Long(JToken t)
		{
			if (t is JValue v && v.Value is long l) return l;
			if (t != null && t.Type == JTokenType.String &&
				long.TryParse((string)t, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
					CultureInfo.InvariantCulture, out long n))
				return n;
			throw new HttpError(400, "A whole number was expected.");
		}

		static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

		#endregion
	}
}
