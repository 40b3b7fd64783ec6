// Stand-in for the Unity engine (UnityEngine): the player loop that the host (host/) runs once a frame.
// Scenes are registered by the host as code that builds them; time is simulated (a fixed step a frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static int loading;
		public static bool quitRequested;
		public static string loadedLevelName = "";
		public static int loadedLevel;

		class InvokeCall { public MonoBehaviour target; public string method; public float time, repeat; }

		/// <summary>Registers a scene: the code that builds its objects.</summary>
		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }

		/// <summary>Clears every object and all state, for a new run in the same process.</summary>
		public static void Reset()
		{
			objects.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scenes.Clear(); sceneOrder.Clear(); pendingLevel = null; loading = 0; quitRequested = false;
			loadedLevelName = ""; loadedLevel = 0; Time.Reset(); Input.Reset();
		}

		/// <summary>Objects created inside this call get Awake and OnEnable only when it ends, as in a scene load.</summary>
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading == 0) AwakePending();
		}

		/// <summary>Marks a hierarchy as an asset (a prefab): it never runs and is not found in the scene.</summary>
		public static void MakeAsset(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			GameObject.Collect(go, all);
			foreach (GameObject g in all) { g.isAsset = true; objects.Remove(g); pendingAwake.RemoveAll(c => c.go == g); }
		}

		public static void LoadFirstScene(string name) { LoadScene(name); }

		static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
			foreach (GameObject g in LiveObjects())
				if (g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
			loadedLevelName = name;
			loadedLevel = sceneOrder.IndexOf(name);
			Build(build);
			foreach (MonoBehaviour b in Behaviours()) if (b.go.activeInHierarchy) Send(b, "OnLevelWasLoaded", loadedLevel);
		}

		internal static void RequestLoad(string name) { pendingLevel = name; }

		/// <summary>Runs one frame: Start, FixedUpdate and triggers, Update, Invoke, coroutines, LateUpdate, destruction, level load.</summary>
		public static void Frame()
		{
			Time.Advance();
			RunStarts();
			// FixedUpdate runs exactly once a frame here, because time moves one fixed step a
			// frame. Unity runs it zero or more times a frame to keep pace with real time.
			foreach (MonoBehaviour b in Behaviours()) if (Runs(b)) Send(b, "FixedUpdate");
			Physics.Step();
			foreach (MonoBehaviour b in Behaviours()) if (Runs(b)) Send(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in Behaviours()) if (Runs(b)) Send(b, "LateUpdate");
			ProcessDestroyQueue();
			Input.EndFrame();
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadScene(l); }
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.go.activeInHierarchy) Send(b, "OnApplicationQuit");
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.started && b.enabled && b.go.activeInHierarchy; }

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.awoken && !b.destroyed && b.enabled && b.go.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
		}

		public static List<MonoBehaviour> AllBehaviours() { return Behaviours(); }

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed) list.Add(g);
			return list;
		}

		/// <summary>Every root object of the scene, in creation order.</summary>
		public static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed && g.transform.parent == null) list.Add(g);
			return list;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> list = new List<Object>();
			if (type == typeof(GameObject)) { foreach (GameObject g in objects) if (!g.destroyed && g.activeInHierarchy) list.Add(g); return list; }
			foreach (GameObject g in objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			return list;
		}

		internal static void Created(Component c)
		{
			if (c.go.isAsset) return;
			if (loading > 0 || !c.go.activeInHierarchy) { pendingAwake.Add(c); return; }
			Wake(c);
		}

		static void AwakePending()
		{
			List<Component> list = new List<Component>(pendingAwake);
			foreach (Component c in list)
				if (!c.destroyed && !c.go.isAsset && c.go.activeInHierarchy && !c.awoken)
				{
					pendingAwake.Remove(c);
					c.awoken = true;
					Send(c, "Awake");
				}
			// Here every pending component gets Awake before any gets OnEnable. Unity calls each
			// object's OnEnable right after that object's own Awake.
			foreach (Component c in list)
				if (c.awoken && !c.destroyed && c.go.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnEnable");
		}

		static void Wake(Component c)
		{
			pendingAwake.Remove(c);
			c.awoken = true;
			Send(c, "Awake");
			if (!c.destroyed && c is Behaviour && ((Behaviour)c).enabled && c.go.activeInHierarchy) Send(c, "OnEnable");
		}

		internal static void ActivationChanged(GameObject g, bool active)
		{
			if (g.isAsset) return;
			foreach (Component c in g.components.ToArray())
			{
				if (c.destroyed) continue;
				if (active)
				{
					if (!c.awoken) { if (loading > 0) { if (!pendingAwake.Contains(c)) pendingAwake.Add(c); } else Wake(c); }
					else if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnEnable");
				}
				else if (c.awoken)
				{
					if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				}
			}
		}

		// Messages -------------------------------------------------------------------------------------

		static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && (mi.GetParameters().Length == args || (args == 1 && mi.GetParameters().Length == 0)))
					{
						if (m == null || mi.GetParameters().Length == args) m = mi;
					}
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name on one component, as Unity does (private methods too).</summary>
		public static bool Send(Object target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return false;
			object[] call = m.GetParameters().Length == 0 ? null : args;
			try
			{
				object r = m.Invoke(target, call);
				if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static void SendMessage(GameObject g, string name, object value, bool hasValue)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
				{
					if (hasValue) Send(c, name, value); else Send(c, name);
				}
		}

		// Coroutines and Invoke ---------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitFor;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.waitUntil;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			// Any other yield value, WaitForEndOfFrame included, resumes on the next frame's
			// coroutine pass here. Unity resumes WaitForEndOfFrame later in the same frame.
			return true;
		}

		static void Step(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitFor = y;
				if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			c.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed) { c.done = true; continue; }
				if (Ready(c)) { c.waitFor = null; Step(c); }
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { target = target, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == (object)target && i.method == method);
		}
		static void RunInvokes()
		{
			foreach (InvokeCall i in invokes.ToArray())
			{
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time || !i.target.go.activeInHierarchy) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				Send(i.target, i.method);
			}
		}

		// Destruction ------------------------------------------------------------------------------------

		internal static void QueueDestroy(Object o, float delay = 0)
		{
			if (!ReferenceEquals(o, null)) destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		static void ProcessDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> p in destroyQueue.ToArray())
				if (Time.time >= p.Value) { destroyQueue.Remove(p); DestroyNow(p.Key); }
		}

		public static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject g = o as GameObject;
			// Destroying a Transform destroys its whole GameObject here. Unity refuses and logs an
			// error instead.
			if (g == null && o is Transform) g = ((Transform)o).gameObject;
			if (g != null)
			{
				List<GameObject> all = new List<GameObject>();
				GameObject.Collect(g, all);
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray()) DestroyComponent(c);
				foreach (GameObject x in all) { x.destroyed = true; objects.Remove(x); }
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			Component comp = o as Component;
			if (comp != null) { DestroyComponent(comp); comp.go.components.Remove(comp); return; }
			o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken && c.go.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
			if (c.awoken) Send(c, "OnDestroy");
			if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); CancelInvoke((MonoBehaviour)c, null); }
			c.destroyed = true;
			pendingAwake.Remove(c);
		}
	}

	/// <summary>Instantiate: a deep copy of a hierarchy, with the serialized fields of each component copied and
	/// references into the copied hierarchy pointed at the copies.</summary>
	internal static class Cloner
	{
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> all = new List<GameObject>();
			GameObject.Collect(source, all);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = null;
			foreach (GameObject g in all)
			{
				GameObject copy = new GameObject(g.name + (g == source ? "(Clone)" : ""));
				copy.layer = g.layer; copy.tag = g.tag; copy.activeSelfValue = g.activeSelfValue;
				map[g] = copy;
				if (root == null) root = copy;
				foreach (Component c in g.components)
				{
					if (c.destroyed) continue;
					Component n;
					if (c is Transform)
					{
						if (c is RectTransform && !(copy.transform is RectTransform)) copy.Attach(new RectTransform());
						n = copy.transform;
					}
					else { n = (Component)Activator.CreateInstance(c.GetType(), true); copy.Attach(n); }
					map[c] = n;
					pairs.Add(new KeyValuePair<Component, Component>(c, n));
				}
			}
			foreach (GameObject g in all)
				if (g != source) ((GameObject)map[g]).transform.SetParent((Transform)map[g.transform.parent], false);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs) if (!(p.Value is Transform)) Engine.Created(p.Value);
			return map[original];
		}

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					list.Add(f);
				}
			fieldCache[type] = list;
			return list;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				bool ok;
				object v = CopyValue(f.GetValue(from), map, out ok);
				if (ok) f.SetValue(to, v);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, out bool ok)
		{
			ok = true;
			if (v == null) return null;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null)) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
			Type vt = v.GetType();
			if (vt.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { bool e; object x = CopyValue(a.GetValue(i), map, out e); if (e) n.SetValue(x, i); }
				return n;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(vt);
				foreach (object x in l) { bool e; n.Add(CopyValue(x, map, out e)); }
				return n;
			}
			if (vt.IsSerializable && !(v is IDictionary) && !(v is Delegate))
			{
				object n = Activator.CreateInstance(vt, true);
				CopyFields(v, n, map);
				return n;
			}
			ok = false;
			return null;
		}
	}
}
