// Stand-in for the Parse SDK and its server: a plain server in the same process whose objects (users with
// name, password, e-mail and session; other classes by name, ServerSettings among them) live in a JSON file
// that outlives a start and that an admin may edit (GAME_PARSE_DATA, else parse.txt in the working folder).
// It answers queries and runs the two cloud functions the game calls, SignUp and GetServerSettings.
// Highscores rows are computed from the saved users of each tag. Tasks complete on another thread, as the
// SDK's do. The SDK keeps the logged-in user on the device, with the game's prefs (ObscuredPrefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1, InternalServerError = 1, ConnectionFailed = 100, ObjectNotFound = 101, InvalidQuery = 102,
			InvalidEmailAddress = 125, ScriptFailed = 141, UsernameMissing = 200, PasswordMissing = 201,
			UsernameTaken = 202, EmailTaken = 203, EmailMissing = 204, EmailNotFound = 205, InvalidSessionToken = 209
		}
		public ErrorCode Code { get; private set; }
		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
	}

	public class ParseObject
	{
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		public bool IsDataAvailable { get { return true; } }
		public ParseObject(string className) { ClassName = className; }
		public object this[string key]
		{
			get { object v; if (!data.TryGetValue(key, out v)) throw new KeyNotFoundException("Key " + key + " not found"); return v; }
			set { data[key] = value; }
		}
		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public T Get<T>(string key) { return (T)Convert.ChangeType(this[key], typeof(T), CultureInfo.InvariantCulture); }
		public IEnumerable<string> Keys { get { return data.Keys; } }
		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }
		public virtual Task SaveAsync() { ParseObject copy = Snapshot(); return ParseServer.Run(() => { ObjectId = ParseServer.Save(copy); }); }
		internal ParseObject Snapshot()
		{
			ParseObject o = this is ParseUser ? new ParseUser() : new ParseObject(ClassName);
			o.ObjectId = ObjectId;
			foreach (var p in data) o.data[p.Key] = p.Value;
			return o;
		}
	}

	public class ParseUser : ParseObject
	{
		internal string sessionToken;
		public ParseUser() : base("_User") { }
		public string Username { get { return data.ContainsKey("username") ? (string)data["username"] : null; } set { data["username"] = value; } }
		public string Email { get { return data.ContainsKey("email") ? (string)data["email"] : null; } set { data["email"] = value; } }
		public string Password { set { data["password"] = value; } }
		public bool IsAuthenticated { get { return sessionToken != null && CurrentUser == this; } }

		const string deviceKey = "Parse.CurrentUser";
		static ParseUser current;
		static bool restored;
		/// <summary>The logged-in user, as the device kept it since the last log-in (null after a log-out).</summary>
		public static ParseUser CurrentUser
		{
			get
			{
				if (!restored)
				{
					restored = true;
					string saved = ObscuredPrefs.GetString(deviceKey);
					if (saved != "") current = (ParseUser)ParseServer.FromJson("_User", JsonMapper.ToObject(saved));
				}
				return current;
			}
		}
		static void Remember(ParseUser user)
		{
			restored = true;
			current = user;
			ObscuredPrefs.SetString(deviceKey, user == null ? "" : JsonMapper.ToJson(ParseServer.Fields(user)));
			ObscuredPrefs.Save();
		}
		public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>("_User"); } }

		public override Task SaveAsync()
		{
			ParseObject copy = Snapshot();
			string token = sessionToken;
			return ParseServer.Run(() => { ParseServer.SaveUser((ParseUser)copy, token); return this; }, u => { if (u == current) Remember(u); });
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return ParseServer.Run(() => ParseServer.LogIn(username, password), Remember);
		}
		public static Task LogOutAsync() { Remember(null); return ParseServer.Run(() => { }); }
		public static Task RequestPasswordResetAsync(string email) { return ParseServer.Run(() => ParseServer.ResetPassword(email)); }
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<KeyValuePair<string, object>> equal = new List<KeyValuePair<string, object>>();
		internal readonly List<ParseQuery<T>> any = new List<ParseQuery<T>>();
		public ParseQuery(string className) { this.className = className; }
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			ParseQuery<T> q = Copy();
			q.equal.Add(new KeyValuePair<string, object>(key, value));
			return q;
		}
		ParseQuery<T> Copy()
		{
			ParseQuery<T> q = new ParseQuery<T>(className);
			q.equal.AddRange(equal);
			q.any.AddRange(any);
			return q;
		}
		internal ParseQuery<T> WithAny(IEnumerable<ParseQuery<T>> queries) { ParseQuery<T> q = Copy(); q.any.AddRange(queries); return q; }
		internal bool Matches(ParseObject o)
		{
			foreach (var p in equal)
			{
				object v = p.Key == "objectId" ? o.ObjectId : o.data.ContainsKey(p.Key) ? o.data[p.Key] : null;
				if (!Equals(v, p.Value) && !(v != null && p.Value != null && v.ToString() == p.Value.ToString())) return false;
			}
			return any.Count == 0 || any.Exists(q => q.Matches(o));
		}
		public Task<IEnumerable<T>> FindAsync() { return ParseServer.Run(() => (IEnumerable<T>)ParseServer.Find(className, Matches).Cast<T>().ToList()); }
		public Task<T> FirstAsync()
		{
			return ParseServer.Run(() =>
			{
				ParseObject o = ParseServer.Find(className, Matches).FirstOrDefault();
				if (o == null) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				return (T)o;
			});
		}
	}

	public static class ParseQueryExtensions
	{
		public static ParseQuery<T> Or<T>(this ParseQuery<T> source, IEnumerable<ParseQuery<T>> queries) where T : ParseObject { return source.WithAny(queries); }
	}

	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			Dictionary<string, object> args = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
			return ParseServer.Run(() => (T)(object)ParseServer.Call(name, args));
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs { public string StringPayload { get; set; } }
	public static class ParsePush { public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived; }

	public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;
		public virtual void Awake() { }
	}

	/// <summary>The stand-in server: its stored objects, kept in its data file, and what it answers.</summary>
	public static class ParseServer
	{
		static readonly object gate = new object();
		static List<ParseObject> rows;
		static readonly List<Task> running = new List<Task>();
		static int nextId;
		/// <summary>The e-mails a password reset was sent to.</summary>
		public static readonly List<string> ResetMails = new List<string>();

		/// <summary>Adds a user as if another player had signed up (fields as key, value pairs); returns its object id.</summary>
		public static string AddUser(string username, string password, string email, params object[] fields)
		{
			ParseUser row = new ParseUser { Username = username, Password = password };
			if (email != null) row.Email = email;
			return Store(row, fields);
		}

		/// <summary>Adds an object of any class (UserList rows and the like), fields as key, value pairs; returns its id.</summary>
		public static string AddObject(string className, params object[] fields) { return Store(new ParseObject(className), fields); }

		static string Store(ParseObject o, object[] fields)
		{
			for (int i = 0; i + 1 < fields.Length; i += 2) o.data[(string)fields[i]] = fields[i + 1];
			lock (gate) return Save(o);
		}

		/// <summary>The data file: GAME_PARSE_DATA, else parse.txt in the working folder.</summary>
		public static string DataPath { get { return Environment.GetEnvironmentVariable("GAME_PARSE_DATA") ?? "parse.txt"; } }

		/// <summary>The stored objects, read from the data file on first use: {"ClassName": [{"objectId": …, field: value …}, …], …}.</summary>
		static List<ParseObject> Rows
		{
			get
			{
				if (rows != null) return rows;
				rows = new List<ParseObject>();
				if (!File.Exists(DataPath)) return rows;
				JsonData data = JsonMapper.ToObject(File.ReadAllText(DataPath));
				foreach (string className in data.Keys)
					foreach (JsonData row in data[className]) rows.Add(FromJson(className, row));
				foreach (ParseObject row in rows) if (row.ObjectId == null) row.ObjectId = NewId();
				return rows;
			}
		}

		static void Write()
		{
			JsonWriter w = new JsonWriter { PrettyPrint = true };
			w.WriteObjectStart();
			foreach (var group in rows.GroupBy(r => r.ClassName))
			{
				w.WritePropertyName(group.Key);
				w.WriteArrayStart();
				foreach (ParseObject row in group) JsonMapper.ToJson(Fields(row), w);
				w.WriteArrayEnd();
			}
			w.WriteObjectEnd();
			File.WriteAllText(DataPath, w.ToString());
		}

		/// <summary>An object as the data file and the device keep it: its id, a user's session, its fields.</summary>
		internal static Dictionary<string, object> Fields(ParseObject o)
		{
			Dictionary<string, object> d = new Dictionary<string, object> { { "objectId", o.ObjectId } };
			ParseUser user = o as ParseUser;
			if (user != null && user.sessionToken != null) d["sessionToken"] = user.sessionToken;
			foreach (var p in o.data) d[p.Key] = p.Value;
			return d;
		}

		internal static ParseObject FromJson(string className, JsonData json)
		{
			ParseObject o = className == "_User" ? new ParseUser() : new ParseObject(className);
			foreach (string key in json.Keys)
			{
				JsonData v = json[key];
				object value = v == null ? null : v.IsString ? (string)v : v.IsBoolean ? (bool)v : v.IsInt ? (int)v : v.IsLong ? (long)v : v.IsDouble ? (object)(double)v : v.ToJson();
				if (key == "objectId") o.ObjectId = (string)value;
				else if (key == "sessionToken" && o is ParseUser) ((ParseUser)o).sessionToken = (string)value;
				else o.data[key] = value;
			}
			return o;
		}

		/// <summary>A field of a stored object, as the server holds it (null when absent).</summary>
		public static object Field(string className, string objectId, string key)
		{
			lock (gate)
			{
				ParseObject row = Rows.Find(r => r.ClassName == className && r.ObjectId == objectId);
				return row != null && row.data.ContainsKey(key) ? row.data[key] : null;
			}
		}

		/// <summary>The id of the user with that name (null when there is none).</summary>
		public static string UserId(string username)
		{
			lock (gate) { ParseUser u = UserRow(x => x.Username == username); return u != null ? u.ObjectId : null; }
		}

		internal static Task Run(Action work) { return Run<object>(() => { work(); return null; }); }
		/// <summary>
		/// The request runs on another thread; the task the caller gets is completed by the caller's task
		/// scheduler (the host's main loop, where the game runs), so what the game continues with runs there in
		/// a repeatable order. What the SDK does with an answer on the device (then) runs there first.
		/// </summary>
		internal static Task<T> Run<T>(Func<T> work, Action<T> then = null)
		{
			TaskScheduler caller = TaskScheduler.Current;
			Task<T> t = Task.Run(() => { lock (gate) return work(); });
			lock (running) running.Add(t);
			TaskCompletionSource<T> answer = new TaskCompletionSource<T>();
			t.ContinueWith(x =>
			{
				if (x.IsFaulted) answer.SetException(x.Exception.InnerExceptions);
				else if (x.IsCanceled) answer.SetCanceled();
				else { if (then != null) then(x.Result); answer.SetResult(x.Result); }
			}, CancellationToken.None, TaskContinuationOptions.None, caller);
			return answer.Task;
		}

		/// <summary>Waits until every request made so far has been answered; false when there was none.</summary>
		public static bool WaitForAnswers()
		{
			Task[] tasks;
			lock (running) { tasks = running.ToArray(); running.Clear(); }
			if (tasks.Length == 0) return false;
			try { Task.WaitAll(tasks, 10000); } catch (AggregateException) { }
			return true;
		}

		static string NewId()
		{
			string id;
			do id = "obj" + (++nextId).ToString("D6"); while (Rows.Exists(r => r.ObjectId == id));
			return id;
		}

		internal static IEnumerable<ParseObject> Find(string className, Func<ParseObject, bool> match)
		{
			IEnumerable<ParseObject> source = className == "Highscores" ? Highscores() : Rows.Where(r => r.ClassName == className);
			return source.Where(match).Select(r => r.Snapshot()).ToList();
		}

		internal static string Save(ParseObject o)
		{
			ParseObject row = o.ObjectId == null ? null : Rows.Find(r => r.ObjectId == o.ObjectId && r.ClassName == o.ClassName);
			if (row == null) { row = o is ParseUser ? new ParseUser() : new ParseObject(o.ClassName); row.ObjectId = o.ObjectId ?? NewId(); Rows.Add(row); }
			foreach (var p in o.data) row.data[p.Key] = p.Value;
			Write();
			return row.ObjectId;
		}

		static ParseUser UserRow(Func<ParseUser, bool> match) { return Rows.OfType<ParseUser>().FirstOrDefault(match); }

		internal static void SaveUser(ParseUser copy, string token)
		{
			ParseUser row = UserRow(u => u.ObjectId == copy.ObjectId);
			if (row == null || row.sessionToken == null || row.sessionToken != token)
				throw new ParseException(ParseException.ErrorCode.InvalidSessionToken, "invalid session token");
			string email = copy.Email;
			if (email != null && email != row.Email && UserRow(u => u != row && u.Email == email) != null)
				throw new ParseException(ParseException.ErrorCode.EmailTaken, "the email address " + email + " has already been taken");
			foreach (var p in copy.data) if (p.Key != "password") row.data[p.Key] = p.Value;
			Write();
		}

		internal static ParseUser LogIn(string username, string password)
		{
			ParseUser row = UserRow(u => u.Username == username);
			if (row == null || !row.data.ContainsKey("password") || (string)row.data["password"] != password)
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "invalid login parameters");
			row.sessionToken = "r:" + Guid.NewGuid().ToString("N");
			Write();
			ParseUser user = (ParseUser)row.Snapshot();
			user.data.Remove("password");
			user.sessionToken = row.sessionToken;
			return user;
		}

		internal static void ResetPassword(string email)
		{
			if (string.IsNullOrEmpty(email)) throw new ParseException(ParseException.ErrorCode.EmailMissing, "you must provide an email");
			if (UserRow(u => u.Email == email) == null) throw new ParseException(ParseException.ErrorCode.EmailNotFound, "no user found with email " + email);
			ResetMails.Add(email);
		}

		static bool ValidEmail(string email)
		{
			int at = email.IndexOf('@');
			return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".") && email.IndexOf(' ') < 0;
		}

		internal static Dictionary<string, object> Call(string name, Dictionary<string, object> args)
		{
			if (name == "GetServerSettings")
			{
				ParseObject settings = Rows.FirstOrDefault(r => r.ClassName == "ServerSettings") ?? new ParseObject("ServerSettings");
				return new Dictionary<string, object> { { "ServerTime", DateTime.Now.ToString(CultureInfo.CurrentCulture) }, { "ServerSettings", settings.Snapshot() } };
			}
			if (name == "SignUp")
			{
				string user = args.ContainsKey("username") ? args["username"] as string : null;
				string password = args.ContainsKey("password") ? args["password"] as string : null;
				string email = args.ContainsKey("email") ? args["email"] as string : null;
				Dictionary<string, object> result = new Dictionary<string, object>();
				if (string.IsNullOrEmpty(user)) result["code"] = (int)ParseException.ErrorCode.UsernameMissing;
				else if (string.IsNullOrEmpty(password)) result["code"] = (int)ParseException.ErrorCode.PasswordMissing;
				else if (UserRow(u => u.Username == user) != null) result["code"] = (int)ParseException.ErrorCode.UsernameTaken;
				else if (!string.IsNullOrEmpty(email) && !ValidEmail(email)) result["code"] = (int)ParseException.ErrorCode.InvalidEmailAddress;
				else if (!string.IsNullOrEmpty(email) && UserRow(u => u.Email == email) != null) result["code"] = (int)ParseException.ErrorCode.EmailTaken;
				else
				{
					ParseUser row = new ParseUser { ObjectId = NewId(), Username = user, Password = password };
					if (!string.IsNullOrEmpty(email)) row.Email = email;
					rows.Add(row);
					Write();
				}
				return result;
			}
			throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
		}

		static object Field(ParseObject o, string key) { return o.data.ContainsKey(key) ? o.data[key] : 0; }
		static long Number(ParseObject o, string key) { long n; return long.TryParse(Convert.ToString(Field(o, key), CultureInfo.InvariantCulture), out n) ? n : 0; }

		/// <summary>One Highscores row per tag, computed from the saved users that carry it.</summary>
		static IEnumerable<ParseObject> Highscores()
		{
			foreach (var group in Rows.OfType<ParseUser>().Where(u => u.data.ContainsKey("highscoreTag")).GroupBy(u => Convert.ToString(u.data["highscoreTag"])))
			{
				ParseObject row = new ParseObject("Highscores") { ObjectId = "highscores-" + group.Key };
				row.data["tag"] = group.Key;
				row.data["expHighscore"] = Table(group, "exp");
				row.data["killsHighscore"] = Table(group, "kills");
				row.data["realkillsHighscore"] = Table(group, "realkills");
				yield return row;
			}
		}

		static IList<object> Table(IEnumerable<ParseUser> users, string key)
		{
			return users.OrderByDescending(u => Number(u, key)).Take(100).Select(u => (object)new Dictionary<string, object>
			{
				{ "nickname", u.data.ContainsKey("nickname") ? u.data["nickname"] : u.Username },
				{ "kills", Number(u, "kills") }, { "deaths", Number(u, "deaths") }, { "exp", Number(u, "exp") },
				{ "realkills", Number(u, "realkills") }, { "vipdate", u.data.ContainsKey("vipdate") ? u.data["vipdate"] : "" },
				{ "userId", u.ObjectId }
			}).ToList();
		}
	}
}
