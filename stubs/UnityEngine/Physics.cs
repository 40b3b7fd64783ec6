// Stand-in for the Unity engine (UnityEngine): colliders as axis-aligned boxes, trigger messages each
// fixed step, ray and line casts, CharacterController.Move, a NavMeshAgent that walks straight to its
// destination, and an Animator that keeps its parameters and when its current state began.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool enabledValue = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		/// <summary>
		/// Only the collider's own local scale counts, unlike Unity, which uses the scale through
		/// all parents.
		/// </summary>
		public virtual Vector3 Extents { get { return Vector3.Scale(size, transform.localScale) * 0.5f; } }
		/// <summary>The world box around the turned collider.</summary>
		public Bounds bounds
		{
			get
			{
				Quaternion r = transform.rotation;
				Vector3 e = Extents, x = r * new Vector3(e.x, 0, 0), y = r * new Vector3(0, e.y, 0), z = r * new Vector3(0, 0, e.z);
				Vector3 world = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				return new Bounds(transform.position + r * center, world * 2);
			}
		}
		internal bool Live { get { return !destroyed && enabledValue && go.activeInHierarchy; } }
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override Vector3 Extents { get { return Vector3.one * radius; } }
	}
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		public override Vector3 Extents { get { return new Vector3(radius, height / 2, radius); } }
	}
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2, stepOffset = 0.3f;
		public Vector3 velocity { get; private set; }
		public override Vector3 Extents { get { return new Vector3(radius, height / 2, radius); } }
		/// <summary>Moves by motion; the ground is the plane y = 0 unless a collider below is met.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			float floor = Physics.GroundBelow(this, to);
			CollisionFlags flags = CollisionFlags.None;
			if (to.y <= floor) { to.y = floor; flags |= CollisionFlags.Below; }
			transform.position = to;
			velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();

		static List<Collider> All()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.FindAll(typeof(Collider))) if (((Collider)o).Live) list.Add((Collider)o);
			return list;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Bounds x = a.bounds, y = b.bounds;
			return Math.Abs(x.center.x - y.center.x) <= x.extents.x + y.extents.x
				&& Math.Abs(x.center.y - y.center.y) <= x.extents.y + y.extents.y
				&& Math.Abs(x.center.z - y.center.z) <= x.extents.z + y.extents.z;
		}

		/// <summary>
		/// The pair is kept in the order given and nothing in this class reads it, so the colliders
		/// still meet, unlike Unity.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			var p = new KeyValuePair<Collider, Collider>(a, b);
			if (ignore) ignored.Add(p); else ignored.Remove(p);
		}

		/// <summary>Trigger enter, stay and exit, once a fixed step, to both objects of each pair.</summary>
		internal static void Step()
		{
			List<Collider> all = All();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.transform.root == b.transform.root) continue;
					if (Overlap(a, b)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (var p in now) Notify(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching) if (!now.Contains(p) && !p.Key.destroyed && !p.Value.destroyed) Notify(p, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify(KeyValuePair<Collider, Collider> p, string message)
		{
			p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
			if (!p.Value.destroyed && !p.Key.destroyed) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
		}

		internal static float GroundBelow(CharacterController self, Vector3 at)
		{
			float floor = 0;
			foreach (Collider c in All())
			{
				if (c == self || c.isTrigger || c is CharacterController || c.transform.root == self.transform.root) continue;
				Bounds b = c.bounds;
				float top = b.center.y + b.extents.y;
				if (Math.Abs(at.x - b.center.x) <= b.extents.x && Math.Abs(at.z - b.center.z) <= b.extents.z && top <= at.y + self.stepOffset && top > floor) floor = top;
			}
			return floor;
		}

		/// <summary>The nearest box hit along a ray, over the colliders of the layers in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in All())
			{
				// Triggers are never hit here, unlike Unity, where queries hit triggers by
				// default.
				if (c.isTrigger || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				float d; Vector3 n;
				if (Slab(ray, c.bounds, out d, out n) && d <= maxDistance && d < best)
				{
					best = d;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(d), normal = n, distance = d };
				}
			}
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
		{
			return Raycast(new Ray(start, end - start), out hit, Vector3.Distance(start, end), layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		static bool Slab(Ray r, Bounds b, out float dist, out Vector3 normal)
		{
			float tmin = 0, tmax = float.MaxValue;
			normal = Vector3.zero; dist = 0;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] c = { b.center.x, b.center.y, b.center.z }, e = { b.extents.x, b.extents.y, b.extents.z };
			int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < c[i] - e[i] || o[i] > c[i] + e[i]) return false; continue; }
				float t1 = (c[i] - e[i] - o[i]) / d[i], t2 = (c[i] + e[i] - o[i]) / d[i];
				float s = -Math.Sign(d[i]);
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			// A ray that starts inside the box enters no face: it does not hit it, as in Unity.
			if (axis < 0) return false;
			dist = tmin;
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public struct NavMeshHit { public Vector3 position { get; set; } public float distance { get; set; } }
	public static class NavMesh
	{
		/// <summary>
		/// Always succeeds with the source point itself, unlike Unity, which returns the nearest
		/// mesh edge.
		/// </summary>
		public static bool FindClosestEdge(Vector3 source, out NavMeshHit hit, int areaMask) { hit = new NavMeshHit { position = source }; return true; }
	}
	public class NavMeshAgent : Behaviour
	{
		Vector3 destination;
		bool hasPath, stopped;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120;
		public float stoppingDistance { get; set; }
		public bool autoTraverseOffMeshLink { get; set; }
		public bool isPathStale { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		/// <summary>The velocity straight to the destination at the agent's speed.</summary>
		public Vector3 desiredVelocity
		{
			get
			{
				if (!hasPath || stopped) return Vector3.zero;
				Vector3 d = destination - transform.position; d.y = 0;
				return d.magnitude <= Math.Max(stoppingDistance, 0.05f) ? Vector3.zero : d.normalized * speed;
			}
		}
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public void ResetPath() { hasPath = false; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; set; }
		public float length { get; set; }
	}
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		float stateStart;
		public float speed { get; set; } = 1;
		/// <summary>The length in seconds of every state.</summary>
		public float stateLength = 1;
		public void SetFloat(string n, float v) { floats[n] = v; }
		public float GetFloat(string n) { float v; return floats.TryGetValue(n, out v) ? v : 0; }
		public void SetInteger(string n, int v) { ints[n] = v; }
		public int GetInteger(string n) { int v; return ints.TryGetValue(n, out v) ? v : 0; }
		public void SetBool(string n, bool v) { bools[n] = v; }
		public bool GetBool(string n) { bool v; return bools.TryGetValue(n, out v) && v; }
		public void Play(string stateName) { stateStart = Time.time; }
		public void Play(string stateName, int layer, float normalizedTime) { stateStart = Time.time - normalizedTime * stateLength / Math.Max(speed, 1e-3f); }
		/// <summary>
		/// The switch is instant and the transition time is ignored, unlike Unity, which blends
		/// over it.
		/// </summary>
		public void CrossFade(string stateName, float transition) { Play(stateName); }
		public void CrossFade(string stateName, float transition, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { length = stateLength, normalizedTime = (Time.time - stateStart) * speed / stateLength };
		}
	}
}
