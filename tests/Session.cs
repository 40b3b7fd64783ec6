// One start of the game, as the host runs it, in a load context of its own so that every start begins
// with fresh static state (as a new process does). Tests type the host's commands and read the screen,
// the log and the saved prefs.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public sealed class Session : IDisposable
	{
		sealed class GameContext : AssemblyLoadContext
		{
			public GameContext() : base(isCollectible: true) { }
			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name == "Host" || name.Name == "Game" || name.Name == "LitJson" ? LoadFromAssemblyPath(path) : null;
			}
		}

		readonly GameContext context = new GameContext();
		readonly object host;
		public object Host { get { return host; } }
		readonly StringWriter output = new StringWriter();
		readonly TextWriter console = Console.Out;
		public readonly string PrefsFile;
		public readonly string ParseFile;

		/// <summary>Starts the game with the prefs and Parse data files given (new ones when null) and runs the boot to the menu.</summary>
		public Session(string prefsFile = null, float boot = 10, string parseFile = null)
		{
			PrefsFile = prefsFile ?? TempFile();
			ParseFile = parseFile ?? TempFile();
			Environment.SetEnvironmentVariable("GAME_PREFS", PrefsFile);
			Environment.SetEnvironmentVariable("GAME_PARSE_DATA", ParseFile);
			Console.SetOut(output);
			Type hostType = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.GameHost");
			host = hostType.GetMethod("Start").Invoke(null, null);
			if (boot > 0) Run("wait " + boot.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>Types commands into the host; returns what they printed.</summary>
		public string Run(params string[] commands)
		{
			int start = output.GetStringBuilder().Length;
			foreach (string c in commands) host.GetType().GetMethod("Execute").Invoke(host, new object[] { c });
			return output.ToString().Substring(start);
		}

		public string Screen() { return Run("show"); }
		public string Log { get { return output.ToString(); } }

		/// <summary>A test's own call into the game or a stand-in: a static method or property by type and name.</summary>
		public object Static(string typeName, string member, params object[] args)
		{
			Type t = Type(typeName);
			PropertyInfo p = t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (p != null && args.Length == 0) return p.GetValue(null);
			FieldInfo f = t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { if (args.Length == 1) f.SetValue(null, args[0]); return f.GetValue(null); }
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == member && m.GetParameters().Length == args.Length) return m.Invoke(null, args);
			throw new MissingMemberException(typeName, member);
		}

		static string TempFile() { return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt"); }

		/// <summary>Writes a prefs file as a earlier run would have left it (key, value pairs), or adds them to one.</summary>
		public static string Prefs(params string[] pairs) { return EditPrefs(TempFile(), pairs); }
		public static string EditPrefs(string file, params string[] pairs)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i + 1 < pairs.Length; i += 2) b.Append(pairs[i]).Append('\t').Append(pairs[i + 1]).Append('\n');
			File.AppendAllText(file, b.ToString());
			return file;
		}

		/// <summary>Writes a Parse data file as the server's admin would (JSON, ' for ").</summary>
		public static string Data(string json)
		{
			string file = TempFile();
			File.WriteAllText(file, json.Replace('\'', '"'));
			return file;
		}

		/// <summary>The i-th active component of a type, in hierarchy order, and a field or property of an object.</summary>
		public object Find(string typeName, int index = 0)
		{
			System.Collections.IList list = FindAll(typeName);
			return index < list.Count ? list[index] : null;
		}

		/// <summary>Calls a method of an object of the game (a component found with Find).</summary>
		public static object Call(object target, string method, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == args.Length) return m.Invoke(target, args);
			throw new MissingMethodException(target.GetType().Name, method);
		}

		public static void Set(object target, string member, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
				FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingMemberException(target.GetType().Name, member);
		}

		/// <summary>A type of the game's assembly.</summary>
		public Type Type(string name) { return context.LoadFromAssemblyName(new AssemblyName("Game")).GetType(name, true); }

		/// <summary>A Vector3 of the game's engine.</summary>
		public object Vec(float x, float y, float z)
		{
			return Activator.CreateInstance(Type("UnityEngine.Vector3"), x, y, z);
		}

		public static float[] Xyz(object vector)
		{
			return new[] { (float)Get(vector, "x"), (float)Get(vector, "y"), (float)Get(vector, "z") };
		}

		/// <summary>Every active component of a type, in hierarchy order.</summary>
		public System.Collections.IList FindAll(string typeName)
		{
			return (System.Collections.IList)host.GetType().GetMethod("Active").Invoke(null, new object[] { Type(typeName) });
		}

		public static object Get(object target, string member)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
				PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (p != null) return p.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, member);
		}

		public string Pref(string key) { return (string)Static("CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs", "GetString", key, ""); }
		public int Coins { get { return (int)Static("Soomla.Store.StoreInventory", "GetItemBalance", "currency_coin"); } }

		/// <summary>Ends the run as the player does: OnApplicationQuit, then the prefs are written.</summary>
		public void Dispose()
		{
			try { host.GetType().GetMethod("Stop").Invoke(host, null); }
			finally { Console.SetOut(console); context.Unload(); }
		}
	}
}
