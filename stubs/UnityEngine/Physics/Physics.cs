// Stand-in for the Unity engine's Physics: the scene's colliders and rigidbodies, ray/sphere/capsule
// casts and overlap queries with Unity's layer-mask rules, collision ignoring, and the fixed step that
// moves rigidbodies and sends OnTriggerEnter/Stay/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int kIgnoreRaycastLayer = 4;
		public const int kDefaultRaycastLayers = -5;
		public const int kAllLayers = -1;

		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = defaultGravity;
		/// <summary>Whether queries (raycasts, sweeps, overlaps) report trigger colliders; true as in Unity 4.</summary>
		public static bool queriesHitTriggers { get; set; } = true;
		public static float minPenetrationForPenalty { get; set; } = 0.01f;
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepVelocity { get; set; } = 0.15f;
		public static float sleepAngularVelocity { get; set; } = 0.14f;
		public static float maxAngularVelocity { get; set; } = 7f;
		public static int solverIterationCount { get; set; } = 6;

		// ---------------- registry ----------------
		static readonly HashSet<Collider> colliders = new HashSet<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static HashSet<Pair> triggerPairs = new HashSet<Pair>();
		static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();
		static readonly uint[] layerIgnore = new uint[32];
		static bool dispatching;
		static readonly HashSet<Collider> forgottenWhileDispatching = new HashSet<Collider>();

		internal struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			readonly int hash;
			public Pair(Collider x, Collider y)
			{
				int ix = x.GetInstanceID(), iy = y.GetInstanceID();
				if (ix <= iy) { a = x; b = y; hash = ix * 397 ^ iy; }
				else { a = y; b = x; hash = iy * 397 ^ ix; }
			}
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return hash; }
			public bool Has(Collider c) { return ReferenceEquals(a, c) || ReferenceEquals(b, c); }
		}

		internal static void Track(Collider c) { colliders.Add(c); }
		internal static void TrackBody(Rigidbody rb) { bodies.Add(rb); }

		/// <summary>A destroyed collider leaves: its trigger pairs end without messages.</summary>
		internal static void Forget(Collider c)
		{
			if (ReferenceEquals(c, null)) return;
			colliders.Remove(c);
			triggerPairs.RemoveWhere(p => p.Has(c));
			if (ignoredPairs.Count > 0) ignoredPairs.RemoveWhere(p => p.Has(c));
			if (dispatching) forgottenWhileDispatching.Add(c);
		}

		/// <summary>Forgets every collider, body, pair and setting (a fresh start).</summary>
		internal static void Reset()
		{
			colliders.Clear();
			bodies.Clear();
			triggerPairs = new HashSet<Pair>();
			ignoredPairs.Clear();
			Array.Clear(layerIgnore, 0, layerIgnore.Length);
			forgottenWhileDispatching.Clear();
			dispatching = false;
			gravity = defaultGravity;
			queriesHitTriggers = true;
			minPenetrationForPenalty = 0.01f; bounceThreshold = 2f; sleepVelocity = 0.15f; sleepAngularVelocity = 0.14f;
			maxAngularVelocity = 7f; solverIterationCount = 6;
		}

		/// <summary>Is the collider part of the running scene: enabled, alive, not an asset, active?</summary>
		internal static bool Eligible(Collider c)
		{
			if (ReferenceEquals(c, null) || c.isDestroyed || !c.enabled) return false;
			GameObject g = c.gameObject;
			return !ReferenceEquals(g, null) && !g.isAsset && g.activeInHierarchy;
		}

		static bool InMask(Collider c, int layerMask) { return ((1 << c.gameObject.layer) & layerMask) != 0; }

		/// <summary>Does a query with this mask see the collider?</summary>
		static bool Queryable(Collider c, int layerMask)
		{
			return Eligible(c) && InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger);
		}

		static bool Ignored(Collider x, Collider y)
		{
			if (GetIgnoreLayerCollision(x.gameObject.layer, y.gameObject.layer)) return true;
			return ignoredPairs.Count > 0 && ignoredPairs.Contains(new Pair(x, y));
		}

		// ---------------- ignoring ----------------
		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			Pair p = new Pair(collider1, collider2);
			if (ignore) ignoredPairs.Add(p); else ignoredPairs.Remove(p);
		}
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			if (collider1 == null || collider2 == null) return false;
			return ignoredPairs.Contains(new Pair(collider1, collider2));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				Debug.LogError("layer numbers must be between 0 and 31");
				return;
			}
			if (ignore) { layerIgnore[layer1] |= 1u << layer2; layerIgnore[layer2] |= 1u << layer1; }
			else { layerIgnore[layer1] &= ~(1u << layer2); layerIgnore[layer2] &= ~(1u << layer1); }
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
			return (layerIgnore[layer1] & (1u << layer2)) != 0;
		}

		// ---------------- casting core ----------------
		internal static RaycastHit MakeHit(Collider c, double t, D3 n, D3 p)
		{
			return new RaycastHit { m_Collider = c, m_Distance = (float)t, m_Normal = n.ToVector3(), m_Point = p.ToVector3(), m_TriangleIndex = -1 };
		}

		internal static bool CastOne(Collider c, Shape s, D3 o, D3 d, double r, double maxDist, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (s.tris != null)
			{
				// a mesh: the world bounds first, then its triangles (with the triangle and barycentric coordinates)
				if (maxDist < 0 || !Geo.RayAabb(o, d, s, r, maxDist)) return false;
				if (!s.tris.Cast(o, d, r, maxDist, out double mt, out D3 mn, out D3 mp, out int tri, out D3 bary)) return false;
				hit = MakeHit(c, mt, mn, mp);
				hit.m_TriangleIndex = tri;
				hit.m_Barycentric = bary.ToVector3();
				return true;
			}
			if (!Geo.Cast(s, o, d, r, maxDist, out double t, out D3 n, out D3 p)) return false;
			hit = MakeHit(c, t, n, p);
			return true;
		}

		static bool Direction(Vector3 direction, out D3 d)
		{
			d = D3.From(direction).Normalized;
			return d.SqrLength > 0;
		}

		/// <summary>A sphere of radius r (a ray when 0) from o along unit d: the hits, closest first
		/// (only the closest when firstOnly).</summary>
		static List<RaycastHit> CastAll(D3 o, D3 d, double r, float maxDistance, int layerMask, bool firstOnly)
		{
			var hits = new List<RaycastHit>();
			if (float.IsNaN(maxDistance) || maxDistance < 0) return hits;
			RaycastHit best = default(RaycastHit);
			bool found = false;
			foreach (Collider c in colliders)
			{
				if (!Queryable(c, layerMask)) continue;
				if (!CastOne(c, c.WorldShape(), o, d, r, maxDistance, out RaycastHit h)) continue;
				if (firstOnly) { if (!found || h.m_Distance < best.m_Distance) { best = h; found = true; } }
				else hits.Add(h);
			}
			if (firstOnly) { if (found) hits.Add(best); return hits; }
			// The hits come back nearest first here, while Unity's RaycastAll and SphereCastAll
			// give them in no set order, so code that works only because of this sort may behave
			// otherwise in Unity.
			return hits.OrderBy(h => h.m_Distance).ToList();
		}

		/// <summary>A capsule (a sphere when the ends coincide) swept along unit d.</summary>
		static List<RaycastHit> SweepAll(Shape mover, D3 d, float maxDistance, int layerMask, bool firstOnly)
		{
			var hits = new List<RaycastHit>();
			if (float.IsNaN(maxDistance) || maxDistance < 0) return hits;
			foreach (Collider c in colliders)
			{
				if (!Queryable(c, layerMask)) continue;
				if (!Geo.Sweep(mover, d, maxDistance, c.WorldShape(), out double t, out D3 n, out D3 p)) continue;
				hits.Add(MakeHit(c, t, n, p));
			}
			// CapsuleCastAll and Rigidbody.SweepTestAll results are sorted by distance in this
			// stub too, while Unity's lists come in no set order.
			hits = hits.OrderBy(h => h.m_Distance).ToList();
			if (firstOnly && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
			return hits;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// ---------------- Raycast ----------------
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit _, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			if (!Direction(direction, out D3 d)) return false;
			return First(CastAll(D3.From(origin), d, 0, distance, layerMask, true), out hitInfo);
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out RaycastHit _, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			if (!Direction(direction, out D3 d)) return new RaycastHit[0];
			return CastAll(D3.From(origin), d, 0, distance, layerMask, false).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Linecast(start, end, out RaycastHit _, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			D3 v = D3.From(end) - D3.From(start);
			double len = v.Length;
			if (len <= 0) return false;
			return First(CastAll(D3.From(start), v / len, 0, (float)len, layerMask, true), out hitInfo);
		}

		// ---------------- SphereCast ----------------
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			if (!Direction(direction, out D3 d)) return false;
			return First(CastAll(D3.From(origin), d, Math.Abs(radius), distance, layerMask, true), out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, radius, ray.direction, out RaycastHit _, distance, layerMask);
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, distance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			if (!Direction(direction, out D3 d)) return new RaycastHit[0];
			return CastAll(D3.From(origin), d, Math.Abs(radius), distance, layerMask, false).ToArray();
		}

		// ---------------- CapsuleCast ----------------
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return CapsuleCast(point1, point2, radius, direction, out RaycastHit _, distance, layerMask);
		}
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			if (!Direction(direction, out D3 d)) return false;
			Shape mover = Shape.Capsule(D3.From(point1), D3.From(point2), Math.Abs(radius));
			return First(SweepAll(mover, d, distance, layerMask, true), out hitInfo);
		}
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			if (!Direction(direction, out D3 d)) return new RaycastHit[0];
			Shape mover = Shape.Capsule(D3.From(point1), D3.From(point2), Math.Abs(radius));
			return SweepAll(mover, d, distance, layerMask, false).ToArray();
		}

		// ---------------- overlaps ----------------
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return AnyOverlap(Shape.Sphere(D3.From(position), Math.Abs(radius)), layerMask);
		}
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
		{
			return AnyOverlap(Shape.Capsule(D3.From(start), D3.From(end), Math.Abs(radius)), layerMask);
		}
		static bool AnyOverlap(Shape s, int layerMask)
		{
			foreach (Collider c in colliders)
				if (Queryable(c, layerMask) && Geo.Overlap(s, c.WorldShape())) return true;
			return false;
		}

		/// <summary>The colliders touching or inside the sphere. As documented for Unity 4, the test is
		/// against the colliders' bounding boxes, not their exact shapes.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			D3 c0 = D3.From(position);
			double r = Math.Abs(radius);
			foreach (Collider c in colliders)
				if (Queryable(c, layerMask) && Geo.SphereAabb(c0, r, c.WorldShape())) list.Add(c);
			return list.ToArray();
		}

		// ---------------- movers ----------------
		/// <summary>The character controller's sweep: the closest non-trigger collider outside its own
		/// hierarchy that its (core) capsule meets along d.</summary>
		internal static bool SweepController(CharacterController cc, Shape mover, D3 d, double maxDist, out Collider hitCollider, out double t, out D3 normal, out D3 point)
		{
			hitCollider = null; t = 0; normal = D3.Zero; point = D3.Zero;
			Transform own = cc.transform;
			bool found = false;
			foreach (Collider c in colliders)
			{
				if (ReferenceEquals(c, cc) || c.isTrigger || !Eligible(c)) continue;
				if (c.transform.IsChildOf(own) || Ignored(cc, c)) continue;
				if (!Geo.Sweep(mover, d, maxDist, c.WorldShape(), out double ti, out D3 ni, out D3 pi)) continue;
				if (!found || ti < t) { found = true; hitCollider = c; t = ti; normal = ni; point = pi; }
			}
			return found;
		}

		/// <summary>Rigidbody.SweepTest: the body's colliders (boxes as capsules along their longest
		/// axis) swept against colliders of other bodies.</summary>
		internal static RaycastHit[] SweepBody(Rigidbody rb, Vector3 direction, float distance, bool all)
		{
			if (!Direction(direction, out D3 d) || float.IsNaN(distance) || distance < 0) return new RaycastHit[0];
			var movers = new List<Shape>();
			foreach (Collider oc in rb.Colliders())
			{
				if (oc.isTrigger || !Eligible(oc)) continue;
				Shape s = oc.WorldShape();
				if (s.kind == ShapeKind.Box) s = BoxAsCapsule(s);
				if (s.kind == ShapeKind.Capsule) movers.Add(s);
			}
			var best = new Dictionary<Collider, RaycastHit>();
			var order = new List<Collider>();
			foreach (Collider c in colliders)
			{
				if (!Queryable(c, AllLayers) || ReferenceEquals(c.attachedRigidbody, rb)) continue;
				if (GetIgnoreLayerCollision(rb.gameObject.layer, c.gameObject.layer)) continue;
				Shape target = c.WorldShape();
				foreach (Shape m in movers)
				{
					if (!Geo.Sweep(m, d, distance, target, out double t, out D3 n, out D3 p)) continue;
					if (!best.TryGetValue(c, out RaycastHit h) || t < h.m_Distance)
					{
						if (!best.ContainsKey(c)) order.Add(c);
						best[c] = MakeHit(c, t, n, p);
					}
				}
			}
			List<RaycastHit> hits = order.Select(c => best[c]).OrderBy(h => h.m_Distance).ToList();
			if (!all && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
			return hits.ToArray();
		}

		/// <summary>
		/// Unity sweeps a box collider as a box, but this stub sweeps a capsule around the longest
		/// axis instead. Its radius is the larger of the other two half-extents, so its side can
		/// stick out past the box and its ends are rounded. For half-extents (2, 1, 0.5) the axis
		/// is x, r = 1 and halfLen = 1. That capsule reaches x ±2 and y ±1 like the box, but z ±1
		/// against the box's ±0.5, so hits can come earlier or later than in Unity.
		/// </summary>
		static Shape BoxAsCapsule(Shape box)
		{
			int l = 0;
			for (int i = 1; i < 3; i++) if (box.half[i] > box.half[l]) l = i;
			double r = Math.Max(box.half[(l + 1) % 3], box.half[(l + 2) % 3]);
			double halfLen = Math.Max(0, box.half[l] - r);
			D3 axis = box.Axis(l);
			return Shape.Capsule(box.center - axis * halfLen, box.center + axis * halfLen, r);
		}

		// ---------------- the step ----------------
		struct Entry
		{
			public Collider c;
			public Shape s;
			public bool trigger, dynamic;
			public Rigidbody rb;
			public GameObject go;
			public int id;
		}

		struct TriggerEvent
		{
			public Pair pair;
			public Collider self, other;
			public string message;
		}

		/// <summary>One fixed step: rigidbodies move, then trigger pairs are updated and told.</summary>
		internal static void Step(float dt)
		{
			bodies.RemoveAll(b => b.isDestroyed);
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (rb.isDestroyed) continue;
				GameObject g = rb.gameObject;
				if (ReferenceEquals(g, null) || g.isAsset || !g.activeInHierarchy) continue;
				rb.Integrate(dt, gravity);
			}
			UpdateTriggers();
		}

		static void UpdateTriggers()
		{
			var eligible = new List<Collider>();
			bool anyTrigger = false;
			foreach (Collider c in colliders)
			{
				if (!Eligible(c)) continue;
				eligible.Add(c);
				anyTrigger |= c.isTrigger;
			}
			var entries = new List<Entry>();
			if (anyTrigger)
				foreach (Collider c in eligible)
				{
					Shape s = c.WorldShape();
					if (s.kind == ShapeKind.None) continue;
					Rigidbody rb = c.attachedRigidbody;
					if (!ReferenceEquals(rb, null) && !rb.detectCollisions) continue;
					entries.Add(new Entry { c = c, s = s, trigger = c.isTrigger, dynamic = !ReferenceEquals(rb, null) || c is CharacterController, rb = rb, go = c.gameObject, id = c.GetInstanceID() });
				}

			var current = new HashSet<Pair>();
			var found = new List<Pair>();
			if (anyTrigger && entries.Count > 1)
			{
				// sort and sweep along x
				entries.Sort((p, q) => p.s.min.x != q.s.min.x ? p.s.min.x.CompareTo(q.s.min.x) : p.id.CompareTo(q.id));
				for (int i = 0; i < entries.Count; i++)
				{
					Entry A = entries[i];
					for (int j = i + 1; j < entries.Count && entries[j].s.min.x <= A.s.max.x; j++)
					{
						Entry B = entries[j];
						if (!A.trigger && !B.trigger) continue;
						if (!A.dynamic && !B.dynamic) continue;
						if (ReferenceEquals(A.go, B.go)) continue;
						if (!ReferenceEquals(A.rb, null) && ReferenceEquals(A.rb, B.rb)) continue;
						if (!Geo.AabbOverlap(A.s, B.s)) continue;
						if (Ignored(A.c, B.c)) continue;
						if (!Geo.Overlap(A.s, B.s)) continue;
						Pair p = new Pair(A.c, B.c);
						if (current.Add(p)) found.Add(p);
					}
				}
			}

			var events = new List<TriggerEvent>();
			foreach (Pair p in triggerPairs)
				if (!current.Contains(p))
				{
					events.Add(new TriggerEvent { pair = p, self = p.a, other = p.b, message = "OnTriggerExit" });
					events.Add(new TriggerEvent { pair = p, self = p.b, other = p.a, message = "OnTriggerExit" });
				}
			foreach (Pair p in found)
			{
				string m = triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				events.Add(new TriggerEvent { pair = p, self = p.a, other = p.b, message = m });
				events.Add(new TriggerEvent { pair = p, self = p.b, other = p.a, message = m });
			}
			triggerPairs = current;
			colliders.RemoveWhere(c => c.isDestroyed);

			if (events.Count == 0) return;
			dispatching = true;
			forgottenWhileDispatching.Clear();
			try
			{
				foreach (TriggerEvent e in events)
				{
					if (e.self.isDestroyed) continue;
					if (e.message == "OnTriggerExit")
					{
						if (forgottenWhileDispatching.Contains(e.self) || forgottenWhileDispatching.Contains(e.other)) continue;
					}
					else if (!triggerPairs.Contains(e.pair)) continue;
					Send(e.self, e.other, e.message);
				}
			}
			finally
			{
				dispatching = false;
				forgottenWhileDispatching.Clear();
			}
		}

		/// <summary>Tells the collider's object, and its rigidbody's object when that is another one.</summary>
		static void Send(Collider self, Collider other, string message)
		{
			GameObject g = self.gameObject;
			if (ReferenceEquals(g, null)) return;
			Engine.Message(g, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (!ReferenceEquals(rb, null) && !ReferenceEquals(rb.gameObject, g)) Engine.Message(rb.gameObject, message, other);
		}
	}
}
