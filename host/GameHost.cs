// The start: builds the boot scene, registers the other scenes and the bundles, runs frames and carries
// out the typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Host
{
	/// <summary>The main loop's task scheduler: what the game continues tasks with runs here, between frames.</summary>
	sealed class MainLoopScheduler : System.Threading.Tasks.TaskScheduler
	{
		readonly System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task> queue = new System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task>();
		protected override void QueueTask(System.Threading.Tasks.Task task) { queue.Enqueue(task); }
		protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool queued) { return false; }
		protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() { return queue.ToArray(); }

		public bool Drain()
		{
			bool any = false;
			System.Threading.Tasks.Task task;
			while (queue.TryDequeue(out task)) { TryExecuteTask(task); any = true; }
			return any;
		}

		/// <summary>Runs game code on the main loop, then what it queued.</summary>
		public void Run(Action action)
		{
			System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(action);
			task.Start(this);
			Drain();
			if (task.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
		}
	}

	public class GameHost
	{
		readonly MainLoopScheduler scheduler = new MainLoopScheduler();
		public bool Finished { get; private set; }

		/// <summary>Builds and loads the boot scene; the game itself goes on to the menu.</summary>
		public static GameHost Start()
		{
			Engine.Reset();
			AssetBundle.ClearRegistry();
			Engine.RegisterScene(BootScene.Name, BootScene.Build);
			Engine.RegisterScene(MenuScene.Name, MenuScene.Build);
			foreach (string arena in BootScene.Arenas) ArenaScene.Register(arena + "_1");
			GameHost host = new GameHost();
			host.scheduler.Run(() => Engine.LoadFirstScene(BootScene.Name));
			return host;
		}

		public void Frame()
		{
			if (Finished) return;
			scheduler.Run(Engine.Frame);
			// The answers of the requests made in the frame, and what the game continues them with.
			while (Parse.ParseServer.WaitForAnswers() | scheduler.Drain()) { }
			if (Engine.quitRequested) Stop();
		}

		public void Wait(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.step - 1e-4);
			for (int i = 0; i < frames && !Finished; i++) Frame();
		}

		/// <summary>The end of the run: OnApplicationQuit, then the prefs are written, as the player does.</summary>
		public void Stop()
		{
			if (Finished) return;
			Finished = true;
			scheduler.Run(Engine.Quit);
			ObscuredPrefs.Save();
		}

		/// <summary>Carries out one typed command, then runs a frame.</summary>
		public void Execute(string line)
		{
			string[] words = Split(line);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			try
			{
				switch (words[0])
				{
					case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
					case "show": Frame(); Console.Write(Show()); return;
					case "quit": Stop(); return;
					case "call": scheduler.Run(() => Call(words[1], Slice(words, 2))); break;
					case "set": scheduler.Run(() => Set(words[1], words[2])); break;
					case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down"); break;
					case "room": Room(Slice(words, 1)); break;
					case "touch":
						Input.SetTouch(0, new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)),
							words[3] == "down" ? TouchPhase.Began : words[3] == "move" ? TouchPhase.Moved : TouchPhase.Ended);
						break;
					default: Console.WriteLine("Unknown command: " + words[0]); return;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Command failed: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
			}
			Frame();
		}

		static string[] Slice(string[] a, int from)
		{
			string[] r = new string[Math.Max(0, a.Length - from)];
			Array.Copy(a, from, r, 0, r.Length);
			return r;
		}

		/// <summary>Splits a command line at spaces; "quoted text" stays one word.</summary>
		static string[] Split(string line)
		{
			List<string> words = new List<string>();
			StringBuilder b = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char ch in line.Trim())
			{
				if (ch == '"') { quoted = !quoted; any = true; continue; }
				if (ch == ' ' && !quoted) { if (any) words.Add(b.ToString()); b.Clear(); any = false; continue; }
				b.Append(ch); any = true;
			}
			if (any) words.Add(b.ToString());
			return words.ToArray();
		}

		// Other players -------------------------------------------------------------------------------

		/// <summary>Room properties the game sends as numbers (NetworkController.CreateRoom); the others are text.</summary>
		static readonly string[] NumberProperties = { "botCount", "gameMode", "levelLimit", "hidden" };

		/// <summary>
		/// What other players do on the game server: "room NAME MAX PLAYERS [key=value …]" makes a room;
		/// "room NAME PLAYERS" sets how many are in a room that is there (with none, the room is gone).
		/// </summary>
		static void Room(string[] args)
		{
			if (args.Length == 2)
			{
				if (!PhotonServer.SetPlayers(args[0], int.Parse(args[1], CultureInfo.InvariantCulture))) throw new ArgumentException("No room " + args[0]);
				return;
			}
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
			foreach (string pair in Slice(args, 3))
			{
				string key = pair.Substring(0, pair.IndexOf('='));
				string value = pair.Substring(key.Length + 1);
				props[key] = Array.IndexOf(NumberProperties, key) >= 0 ? (object)int.Parse(value, CultureInfo.InvariantCulture) : value;
			}
			PhotonServer.AddRoom(args[0], int.Parse(args[1], CultureInfo.InvariantCulture), int.Parse(args[2], CultureInfo.InvariantCulture), props);
		}

		// Finding components ---------------------------------------------------------------------------

		static Type FindType(string name)
		{
			foreach (Type t in typeof(GameController).Assembly.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			throw new ArgumentException("No component type " + name);
		}

		/// <summary>Active components of a type, in hierarchy order.</summary>
		public static List<Component> Active(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject root in Engine.Roots()) Collect(root.transform, type, list);
			return list;
		}

		static void Collect(Transform t, Type type, List<Component> list, bool inactive = false)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.GetComponents<Component>())
				if (type.IsInstanceOfType(c) && (inactive || !(c is Behaviour) || ((Behaviour)c).enabled)) list.Add(c);
			foreach (Transform child in t) Collect(child, type, list, inactive);
		}

		/// <summary>"Type.member" or "Type[i].member" (the i-th active one, from 0).</summary>
		static Component Target(string spec, out string member)
		{
			int dot = spec.LastIndexOf('.');
			if (dot < 0) throw new ArgumentException("Expected Type.member: " + spec);
			member = spec.Substring(dot + 1);
			string typeName = spec.Substring(0, dot);
			int index = 0;
			int bracket = typeName.IndexOf('[');
			if (bracket >= 0)
			{
				index = int.Parse(typeName.Substring(bracket + 1, typeName.IndexOf(']') - bracket - 1));
				typeName = typeName.Substring(0, bracket);
			}
			Type type = FindType(typeName);
			List<Component> found = Active(type);
			// A button may be wired to a handler on an object that is not shown (a hidden panel or dialog).
			if (found.Count == 0) foreach (GameObject root in Engine.Roots()) Collect(root.transform, type, found, true);
			if (index >= found.Count) throw new ArgumentException("No active " + typeName + (index > 0 ? " #" + index : ""));
			return found[index];
		}

		static object Convert(string text, Type to)
		{
			if (to == typeof(string)) return text;
			if (to.IsEnum) return Enum.Parse(to, text, true);
			if (to == typeof(ObscuredInt)) return (ObscuredInt)int.Parse(text, CultureInfo.InvariantCulture);
			if (to == typeof(ObscuredBool)) return (ObscuredBool)bool.Parse(text);
			return System.Convert.ChangeType(text, to, CultureInfo.InvariantCulture);
		}

		/// <summary>What the button wired to that handler does: calls it on the active component.</summary>
		void Call(string spec, string[] args)
		{
			string methodName;
			Component target = Target(spec, out methodName);
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name != methodName || ps.Length != args.Length) continue;
					object[] values = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
					m.Invoke(target, values);
					return;
				}
			throw new ArgumentException("No method " + methodName + " with " + args.Length + " argument(s) on " + target.GetType().Name);
		}

		/// <summary>Types into an InputField, or sets a Toggle or Dropdown, raising its events as a user's edit does.</summary>
		void Set(string spec, string value)
		{
			string fieldName;
			Component target = Target(spec, out fieldName);
			FieldInfo f = null;
			for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
				f = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f == null) throw new ArgumentException("No field " + fieldName + " on " + target.GetType().Name);
			object widget = f.GetValue(target);
			if (widget is Text && ((Text)widget).transform.parent != null && ((Text)widget).transform.parent.GetComponent<InputField>() != null)
				widget = ((Text)widget).transform.parent.GetComponent<InputField>();
			if (widget is InputField) { InputField input = (InputField)widget; input.text = value; input.onEndEdit.Invoke(value); }
			else if (widget is Toggle) ((Toggle)widget).isOn = bool.Parse(value);
			else if (widget is Dropdown) ((Dropdown)widget).value = int.Parse(value, CultureInfo.InvariantCulture);
			else throw new ArgumentException(fieldName + " is not an InputField, Toggle or Dropdown");
		}

		// The screen ------------------------------------------------------------------------------------

		/// <summary>Every active Text under an active canvas, in hierarchy order, with the panel or dialog it sits in.</summary>
		public static string Show()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("--- screen ---");
			foreach (GameObject root in Engine.Roots())
				if (root.activeInHierarchy && root.GetComponent<Canvas>() != null) ShowTexts(root.transform, root.name, b);
			b.AppendLine("--------------");
			return b.ToString();
		}

		static void ShowTexts(Transform t, string context, StringBuilder b)
		{
			if (!t.gameObject.activeInHierarchy) return;
			if (t.GetComponent<UIBaseTab>() != null || t.GetComponent<UIMessageBox>() != null || t.GetComponent<Splashscreen>() != null) context = t.name;
			Text text = t.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) b.Append('[').Append(context).Append("] ").AppendLine(text.text.Replace("\n", " / "));
			foreach (Transform child in t) ShowTexts(child, context, b);
		}
	}
}
