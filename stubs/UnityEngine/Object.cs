// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour). Scenes, the player loop and time are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		static int nextId = 1;
		internal readonly int instanceId = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object o) { Engine.QueueDestroy(o); }
		public static void Destroy(Object o, float delay) { Engine.QueueDestroy(o, delay); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, isAsset, dontDestroy;
		Transform transformValue;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			bool rect = types != null && Array.IndexOf(types, typeof(RectTransform)) >= 0;
			Attach(rect ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			if (types != null) foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parentValue)
					if (!t.gameObject.activeSelfValue) return false;
				return !destroyed;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal void Attach(Component c)
		{
			c.go = this;
			if (c is Transform)
			{
				Transform old = transformValue;
				transformValue = (Transform)c;
				if (old != null)
				{
					components.Remove(old);
					transformValue.TakeOver(old);
				}
				components.Insert(0, c);
			}
			else components.Add(c);
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			List<GameObject> before = new List<GameObject>();
			Collect(this, before);
			List<bool> was = before.ConvertAll(g => g.activeInHierarchy);
			activeSelfValue = value;
			for (int i = 0; i < before.Count; i++)
			{
				bool now = before[i].activeInHierarchy;
				if (now != was[i]) Engine.ActivationChanged(before[i], now);
			}
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transformValue) t.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}
		internal static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform c in g.transformValue.children) Collect(c.gameObject, list);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (!(transformValue is RectTransform) && type == typeof(RectTransform)) Attach(new RectTransform());
				return transformValue;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Created(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return transformValue.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return transformValue.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transformValue.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		/// <summary>
		/// The options argument is ignored, so a message with no receiver gives no error here,
		/// unlike Unity under RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Engine.SendMessage(this, methodName, value, true); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.LiveObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in go.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (T t in GetComponentsInChildren<T>(includeInactive)) return t;
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Gather(go, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		static void Gather<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform t in g.transform.children) Gather(t.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 localPositionValue;
		[SerializeField] Quaternion localRotationValue = Quaternion.identity;
		[SerializeField] Vector3 localScaleValue = Vector3.one;

		internal void TakeOver(Transform old)
		{
			localPositionValue = old.localPositionValue; localRotationValue = old.localRotationValue; localScaleValue = old.localScaleValue;
			if (old.parentValue != null) { int i = old.parentValue.children.IndexOf(old); old.parentValue.children[i] = this; parentValue = old.parentValue; }
			foreach (Transform c in old.children) { c.parentValue = this; children.Add(c); }
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.position + parentValue.rotation * localPositionValue; }
			set { localPositionValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			List<GameObject> all = new List<GameObject>();
			GameObject.Collect(gameObject, all);
			List<bool> was = all.ConvertAll(g => g.activeInHierarchy);
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			for (int i = 0; i < all.Count; i++)
				if (all[i].activeInHierarchy != was[i]) Engine.ActivationChanged(all[i], all[i].activeInHierarchy);
		}
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			// Only direct children are matched by exact name, so a path such as "a/b" finds
			// nothing here, unlike Unity, which walks the path.
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}

		public Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(rotation) * (p - position); }
		public void LookAt(Vector3 target) { Vector3 d = target - position; if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d); }
		public void LookAt(Transform target) { LookAt(target.position); }
		/// <summary>
		/// Turns about the world axis, unlike Unity, whose Rotate(axis, angle) turns about the
		/// local axis by default.
		/// </summary>
		public void Rotate(Vector3 axis, float degrees) { rotation = Quaternion.AngleAxis(degrees, axis) * rotation; }
		public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }
		public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle * Mathf.Rad2Deg); }
		public void RotateAround(Vector3 point, Vector3 axis, float degrees)
		{
			Quaternion q = Quaternion.AngleAxis(degrees, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (go != null && go.activeInHierarchy && awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal float waitUntil;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
	}
}
