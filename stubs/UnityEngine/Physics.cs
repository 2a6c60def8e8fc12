// Stand-in for the Unity engine's plain physics: Collider, SphereCollider, BoxCollider, Rigidbody, Collision, Physics, RaycastHit, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parentT) { var r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds
		{
			get
			{
				var s = Shape();
				if (s.sphere) return new Bounds(s.c, Vector3.one * (2 * s.r));
				Vector3 ext = Vector3.zero;
				for (int i = 0; i < 3; i++) ext += new Vector3(Math.Abs(s.u[i].x), Math.Abs(s.u[i].y), Math.Abs(s.u[i].z)) * s.e[i];
				return new Bounds(s.c, ext * 2);
			}
		}
		internal virtual Physics.Shape Shape() => null;
		internal bool Live => !destroyed && enabled && go != null && go.activeInHierarchy && !go.IsPrefab;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Physics.Shape Shape()
		{
			Vector3 s = transform.lossyScale;
			return new Physics.Shape { sphere = true, c = transform.TransformPoint(center), r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Physics.Shape Shape()
		{
			Vector3 s = transform.lossyScale; Quaternion q = transform.rotation;
			return new Physics.Shape
			{
				c = transform.TransformPoint(center),
				u = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward },
				e = new[] { Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2 }
			};
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		/// <summary>
		/// Here gameObject and transform are always the collider's own. Unity gives the attached
		/// rigidbody's object and transform when the collider has a rigidbody.
		/// </summary>
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		// as Unity: the transform of the rigidbody the collider belongs to, else of the collider
		public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public struct LayerMask
	{
		// The project's layers: Unity's built-in ones and those the game names.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "ui", null, "launcher" };
		public int value { get; set; }
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static int NameToLayer(string name) => Array.IndexOf(names, name);
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal class Shape
		{
			public bool sphere; public Vector3 c; public float r; public Vector3[] u; public float[] e;
		}

		// Live checks the object is active, so inactive objects need no filter of their own.
		static List<Collider> Colliders() =>
			Engine.LiveObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool any = false;
			foreach (var c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (RayHit(ray, c.Shape(), out float t, out Vector3 n) && t <= distance && (!any || t < hitInfo.distance))
				{
					any = true;
					hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t), normal = n };
				}
			}
			return any;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			var probe = new Shape { sphere = true, c = position, r = radius };
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.Shape(), probe, out _)).ToArray();
		}

		static bool RayHit(Ray ray, Shape s, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.zero;
			if (s.sphere)
			{
				Vector3 oc = ray.origin - s.c;
				float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - s.r * s.r;
				if (cc <= 0) return false;
				float disc = b * b - cc;
				if (disc < 0) return false;
				t = -b - (float)Math.Sqrt(disc);
				if (t < 0) return false;
				normal = (ray.GetPoint(t) - s.c).normalized;
				return true;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 1;
			Vector3 d = ray.origin - s.c;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(d, s.u[i]), dir = Vector3.Dot(ray.direction, s.u[i]);
				if (Math.Abs(dir) < 1e-9f) { if (Math.Abs(o) > s.e[i]) return false; continue; }
				float t1 = (-s.e[i] - o) / dir, t2 = (s.e[i] - o) / dir;
				float sg = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); sg = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0) return false;
			t = tmin; normal = s.u[axis] * sign;
			return true;
		}

		// Do two shapes overlap; normal points from b towards a.
		static bool Overlap(Shape a, Shape b, out Vector3 normal)
		{
			normal = Vector3.up;
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.c - b.c;
				if (d.magnitude > a.r + b.r) return false;
				if (d.sqrMagnitude > 1e-12f) normal = d.normalized;
				return true;
			}
			if (a.sphere || b.sphere)
			{
				Shape sp = a.sphere ? a : b, box = a.sphere ? b : a;
				Vector3 rel = sp.c - box.c, closest = box.c; float least = float.MaxValue; Vector3 leastAxis = Vector3.up;
				for (int i = 0; i < 3; i++)
				{
					float o = Vector3.Dot(rel, box.u[i]);
					closest += box.u[i] * Mathf.Clamp(o, -box.e[i], box.e[i]);
					float pen = box.e[i] - Math.Abs(o);
					if (pen < least) { least = pen; leastAxis = box.u[i] * (o < 0 ? -1 : 1); }
				}
				Vector3 away = sp.c - closest;
				if (away.magnitude > sp.r) return false;
				Vector3 n = away.sqrMagnitude > 1e-12f ? away.normalized : leastAxis;
				normal = a.sphere ? n : -n;
				return true;
			}
			float minOverlap = float.MaxValue;
			Vector3 between = a.c - b.c;
			var axes = new List<Vector3>(a.u.Concat(b.u));
			for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) axes.Add(Vector3.Cross(a.u[i], b.u[j]));
			foreach (var raw in axes)
			{
				if (raw.sqrMagnitude < 1e-10f) continue;
				Vector3 l = raw.normalized;
				float ra = 0, rb = 0;
				for (int i = 0; i < 3; i++) { ra += a.e[i] * Math.Abs(Vector3.Dot(a.u[i], l)); rb += b.e[i] * Math.Abs(Vector3.Dot(b.u[i], l)); }
				float dist = Vector3.Dot(between, l), overlap = ra + rb - Math.Abs(dist);
				if (overlap < 0) return false;
				if (overlap < minOverlap) { minOverlap = overlap; normal = dist < 0 ? -l : l; }
			}
			return true;
		}

		// ---- the frame's physics: bodies move by their velocity, then touching colliders send their messages.
		internal static void Move(float dt)
		{
			// Bodies here only gain gravity and move by their velocity. Unlike Unity, touching
			// colliders never push a non-kinematic body back or change its velocity.
			foreach (var rb in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (rb.destroyed || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}
		}

		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();
		internal static void Reset() => touching.Clear();

		internal static void Contacts()
		{
			var now = new Dictionary<(Collider, Collider), bool>();
			var normals = new Dictionary<(Collider, Collider), Vector3>();
			var list = Colliders();
			var shapes = list.Select(c => c.Shape()).ToList();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
				{
					Collider a = list[i], b = list[j];
					if (shapes[i] == null || shapes[j] == null || a.gameObject == b.gameObject) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra != null && ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool counts = trigger ? (ra != null || rb != null) : ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic));
					if (!counts || !Overlap(shapes[i], shapes[j], out Vector3 n)) continue;
					var key = touching.ContainsKey((b, a)) ? (b, a) : (a, b);
					now[key] = trigger;
					normals[key] = key.Item1 == a ? n : -n;
				}
			var old = touching;
			touching = now;
			foreach (var p in now)
			{
				string what = p.Value ? "OnTrigger" : "OnCollision";
				string phase = old.ContainsKey(p.Key) ? "Stay" : "Enter";
				Deliver(p.Key.Item1, p.Key.Item2, what + phase, p.Value, normals[p.Key]);
			}
			foreach (var p in old)
				if (!now.ContainsKey(p.Key) && p.Key.Item1.Live && p.Key.Item2.Live)
					Deliver(p.Key.Item1, p.Key.Item2, (p.Value ? "OnTrigger" : "OnCollision") + "Exit", p.Value, Vector3.zero);
		}

		static void Deliver(Collider a, Collider b, string message, bool trigger, Vector3 normal)
		{
			Send(a, b, message, trigger, normal);
			Send(b, a, message, trigger, -normal);
		}
		// To the scripts on the collider's object and on its rigidbody's object (disabled scripts too, as Unity).
		static void Send(Collider self, Collider other, string message, bool trigger, Vector3 normal)
		{
			if (!self.Live || !other.Live) return;
			object arg = other;
			if (!trigger)
			{
				// The one contact point is the midpoint of the two colliders' bounds centres.
				// Unity reports points on the touching surfaces, and there may be several.
				arg = new Collision { collider = other, contacts = new[] { new ContactPoint { point = (self.bounds.center + other.bounds.center) * 0.5f, normal = normal } } };
			}
			var targets = new List<GameObject> { self.gameObject };
			var body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (var g in targets)
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
					if (!mb.destroyed && g.activeInHierarchy) Engine.Send(mb, message, arg);
		}
	}
}
