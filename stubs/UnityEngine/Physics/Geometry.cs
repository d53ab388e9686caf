// Stand-in for the Unity engine's physics geometry: the world shapes colliders take (capsules,
// spheres as capsules of no length, oriented boxes) and the ray, sweep and overlap tests on them,
// computed in double precision.
using System;

namespace UnityEngine
{
	/// <summary>A vector of doubles for the geometric tests.</summary>
	internal struct D3
	{
		public double x, y, z;
		public D3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
		public static D3 From(Vector3 v) { return new D3(v.x, v.y, v.z); }
		public Vector3 ToVector3() { return new Vector3((float)x, (float)y, (float)z); }
		public static readonly D3 Zero = new D3(0, 0, 0);

		public static D3 operator +(D3 a, D3 b) { return new D3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static D3 operator -(D3 a, D3 b) { return new D3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static D3 operator -(D3 a) { return new D3(-a.x, -a.y, -a.z); }
		public static D3 operator *(D3 a, double s) { return new D3(a.x * s, a.y * s, a.z * s); }
		public static D3 operator *(double s, D3 a) { return new D3(a.x * s, a.y * s, a.z * s); }
		public static D3 operator /(D3 a, double s) { return new D3(a.x / s, a.y / s, a.z / s); }
		public static double Dot(D3 a, D3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static D3 Cross(D3 a, D3 b) { return new D3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public double SqrLength { get { return x * x + y * y + z * z; } }
		public double Length { get { return Math.Sqrt(x * x + y * y + z * z); } }
		public D3 Normalized { get { double l = Length; return l > 1e-300 ? this / l : Zero; } }
		public double this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public static D3 Min(D3 a, D3 b) { return new D3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static D3 Max(D3 a, D3 b) { return new D3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static D3 Axis(int i) { return i == 0 ? new D3(1, 0, 0) : i == 1 ? new D3(0, 1, 0) : new D3(0, 0, 1); }
	}

	/// <summary>A rotation in doubles.</summary>
	internal struct Quat { public double x, y, z, w; }

	internal enum ShapeKind { None, Capsule, Box }

	/// <summary>A collider's shape in world space. A sphere is a capsule whose two ends coincide.</summary>
	internal struct Shape
	{
		public ShapeKind kind;
		public bool sphere;
		public D3 a, b;            // capsule segment
		public double radius;      // capsule / sphere radius
		public D3 center;          // box centre (capsule: middle of the segment)
		public D3 ax, ay, az;      // box unit axes
		public D3 half;            // box half extents along its axes
		public D3 min, max;        // world axis-aligned bounds
		public TriMesh tris;       // a non-convex mesh collider's world triangles (the box is then its bounds)

		public static Shape Capsule(D3 a, D3 b, double r)
		{
			Shape s = new Shape { kind = ShapeKind.Capsule, a = a, b = b, radius = Math.Abs(r), center = (a + b) * 0.5, sphere = (a - b).SqrLength == 0 };
			D3 rr = new D3(s.radius, s.radius, s.radius);
			s.min = D3.Min(a, b) - rr;
			s.max = D3.Max(a, b) + rr;
			return s;
		}
		public static Shape Sphere(D3 c, double r) { return Capsule(c, c, r); }
		public static Shape Box(D3 c, D3 ax, D3 ay, D3 az, D3 half)
		{
			Shape s = new Shape { kind = ShapeKind.Box, center = c, ax = ax, ay = ay, az = az, half = new D3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)) };
			D3 e = new D3(
				Math.Abs(ax.x) * s.half.x + Math.Abs(ay.x) * s.half.y + Math.Abs(az.x) * s.half.z,
				Math.Abs(ax.y) * s.half.x + Math.Abs(ay.y) * s.half.y + Math.Abs(az.y) * s.half.z,
				Math.Abs(ax.z) * s.half.x + Math.Abs(ay.z) * s.half.y + Math.Abs(az.z) * s.half.z);
			s.min = c - e;
			s.max = c + e;
			return s;
		}

		public D3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
		public D3 ToLocal(D3 p) { D3 v = p - center; return new D3(D3.Dot(v, ax), D3.Dot(v, ay), D3.Dot(v, az)); }
		public D3 LocalToWorldDir(D3 v) { return ax * v.x + ay * v.y + az * v.z; }
		public Bounds ToBounds()
		{
			if (kind == ShapeKind.None) return new Bounds(Vector3.zero, Vector3.zero);
			return new Bounds(((min + max) * 0.5).ToVector3(), (max - min).ToVector3());
		}
	}

	internal static class Geo
	{
		// ---------- shape construction from a transform ----------
		/// <summary>The unit axes of a rotation (its matrix columns).</summary>
		internal static void Axes(Quat q, out D3 ax, out D3 ay, out D3 az)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			if (n < 1e-12) { ax = D3.Axis(0); ay = D3.Axis(1); az = D3.Axis(2); return; }
			x /= n; y /= n; z /= n; w /= n;
			ax = new D3(1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y));
			ay = new D3(2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x));
			az = new D3(2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y));
		}

		/// <summary>The world position of a local point, with the world rotation (as x, y, z, w) and
		/// lossy scale, in one walk up the parents (the same composition as Transform's).</summary>
		internal static void World(Transform t, Vector3 localPoint, out D3 point, out Quat rot, out D3 scale)
		{
			D3 p = D3.From(localPoint), s = new D3(1, 1, 1);
			double qx = 0, qy = 0, qz = 0, qw = 1;
			for (Transform cur = t; !ReferenceEquals(cur, null); cur = cur.parent)
			{
				Vector3 ls = cur.localScale;
				Quaternion lr = cur.localRotation;
				D3 lsd = D3.From(ls);
				p = D3.From(cur.localPosition) + Rotate(lr.x, lr.y, lr.z, lr.w, new D3(lsd.x * p.x, lsd.y * p.y, lsd.z * p.z));
				s = new D3(lsd.x * s.x, lsd.y * s.y, lsd.z * s.z);
				// rot = lr * rot
				double nx = lr.w * qx + lr.x * qw + lr.y * qz - lr.z * qy;
				double ny = lr.w * qy - lr.x * qz + lr.y * qw + lr.z * qx;
				double nz = lr.w * qz + lr.x * qy - lr.y * qx + lr.z * qw;
				double nw = lr.w * qw - lr.x * qx - lr.y * qy - lr.z * qz;
				qx = nx; qy = ny; qz = nz; qw = nw;
			}
			point = p;
			rot = new Quat { x = qx, y = qy, z = qz, w = qw };
			scale = s;
		}

		static D3 Rotate(double x, double y, double z, double w, D3 v)
		{
			D3 q = new D3(x, y, z);
			D3 t = D3.Cross(q, v) * 2;
			return v + t * w + D3.Cross(q, t);
		}

		internal static Shape BoxOf(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			World(t, localCenter, out D3 c, out Quat q, out D3 s);
			Axes(q, out D3 ax, out D3 ay, out D3 az);
			D3 half = new D3(localSize.x * s.x * 0.5, localSize.y * s.y * 0.5, localSize.z * s.z * 0.5);
			return Shape.Box(c, ax, ay, az, half);
		}

		internal static Shape SphereOf(Transform t, Vector3 localCenter, float radius)
		{
			World(t, localCenter, out D3 c, out Quat q, out D3 s);
			double k = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return Shape.Sphere(c, Math.Abs(radius) * k);
		}

		internal static Shape CapsuleOf(Transform t, Vector3 localCenter, float radius, float height, int direction)
		{
			if (direction < 0 || direction > 2) direction = 1;
			World(t, localCenter, out D3 c, out Quat q, out D3 s);
			double rk = Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
			double r = Math.Abs(radius) * rk;
			double halfLen = Math.Max(0, Math.Abs(height) * Math.Abs(s[direction]) * 0.5 - r);
			Axes(q, out D3 ax, out D3 ay, out D3 az);
			D3 axis = direction == 0 ? ax : direction == 1 ? ay : az;
			return Shape.Capsule(c - axis * halfLen, c + axis * halfLen, r);
		}

		// ---------- closest points and distances ----------
		static double Clamp01(double v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
		static double Clamp(double v, double lo, double hi) { return v < lo ? lo : v > hi ? hi : v; }

		internal static D3 ClosestOnSegment(D3 p, D3 a, D3 b)
		{
			D3 ab = b - a;
			double l = ab.SqrLength;
			if (l <= 0) return a;
			return a + ab * Clamp01(D3.Dot(p - a, ab) / l);
		}

		/// <summary>Squared distance between segments p1-q1 and p2-q2, with the closest points.</summary>
		internal static double SegmentSegment(D3 p1, D3 q1, D3 p2, D3 q2, out D3 c1, out D3 c2)
		{
			const double eps = 1e-18;
			D3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			double a = D3.Dot(d1, d1), e = D3.Dot(d2, d2), f = D3.Dot(d2, r);
			double s, t;
			if (a <= eps && e <= eps) { s = 0; t = 0; }
			else if (a <= eps) { s = 0; t = Clamp01(f / e); }
			else
			{
				double c = D3.Dot(d1, r);
				if (e <= eps) { t = 0; s = Clamp01(-c / a); }
				else
				{
					double b = D3.Dot(d1, d2);
					double denom = a * e - b * b;
					s = denom > 1e-12 * a * e ? Clamp01((b * f - c * e) / denom) : 0;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Clamp01(-c / a); }
					else if (t > 1) { t = 1; s = Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
			return (c1 - c2).SqrLength;
		}

		internal static D3 ClosestOnBox(in Shape box, D3 p)
		{
			D3 l = box.ToLocal(p);
			return box.center + box.ax * Clamp(l.x, -box.half.x, box.half.x) + box.ay * Clamp(l.y, -box.half.y, box.half.y) + box.az * Clamp(l.z, -box.half.z, box.half.z);
		}

		static double LocalBoxSqrDistance(D3 l, D3 h)
		{
			double dx = Math.Max(Math.Abs(l.x) - h.x, 0), dy = Math.Max(Math.Abs(l.y) - h.y, 0), dz = Math.Max(Math.Abs(l.z) - h.z, 0);
			return dx * dx + dy * dy + dz * dz;
		}

		/// <summary>Squared distance from segment p-q to a box (0 when they meet). The distance along a
		/// line to a convex set is convex, so a ternary search finds its minimum.</summary>
		internal static double SegmentBoxSqrDistance(D3 p, D3 q, in Shape box)
		{
			D3 lp = box.ToLocal(p), lq = box.ToLocal(q), d = lq - lp, h = box.half;
			double lo = 0, hi = 1;
			for (int i = 0; i < 60 && hi - lo > 1e-9; i++)
			{
				double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
				if (LocalBoxSqrDistance(lp + d * m1, h) <= LocalBoxSqrDistance(lp + d * m2, h)) hi = m2; else lo = m1;
			}
			double best = LocalBoxSqrDistance(lp + d * ((lo + hi) * 0.5), h);
			return Math.Min(best, Math.Min(LocalBoxSqrDistance(lp, h), LocalBoxSqrDistance(lq, h)));
		}

		/// <summary>Distance from a point to the shape's surface, negative or zero inside.</summary>
		internal static double PointDistance(in Shape s, D3 p)
		{
			if (s.kind == ShapeKind.Capsule) return (p - ClosestOnSegment(p, s.a, s.b)).Length - s.radius;
			if (s.kind == ShapeKind.Box)
			{
				D3 l = s.ToLocal(p);
				double d = Math.Sqrt(LocalBoxSqrDistance(l, s.half));
				if (d > 0) return d;
				return -Math.Min(s.half.x - Math.Abs(l.x), Math.Min(s.half.y - Math.Abs(l.y), s.half.z - Math.Abs(l.z)));
			}
			return double.PositiveInfinity;
		}

		/// <summary>Is the point strictly within distance r of the shape (inside it when r is 0)?</summary>
		internal static bool PointInside(in Shape s, D3 p, double r)
		{
			if (s.kind == ShapeKind.Capsule)
			{
				double R = s.radius + r;
				return (p - ClosestOnSegment(p, s.a, s.b)).SqrLength < R * R;
			}
			if (s.kind == ShapeKind.Box)
			{
				D3 l = s.ToLocal(p);
				if (r <= 0) return Math.Abs(l.x) < s.half.x && Math.Abs(l.y) < s.half.y && Math.Abs(l.z) < s.half.z;
				return LocalBoxSqrDistance(l, s.half) < r * r;
			}
			return false;
		}

		// ---------- overlaps (touching counts) ----------
		internal static bool AabbOverlap(in Shape s, in Shape t)
		{
			return s.min.x <= t.max.x && t.min.x <= s.max.x && s.min.y <= t.max.y && t.min.y <= s.max.y && s.min.z <= t.max.z && t.min.z <= s.max.z;
		}

		internal static bool Overlap(in Shape s, in Shape t)
		{
			if (s.kind == ShapeKind.None || t.kind == ShapeKind.None) return false;
			if (!AabbOverlap(s, t)) return false;
			if (t.tris != null && s.kind == ShapeKind.Capsule && s.tris == null) return t.tris.Overlaps(s.a, s.b, s.radius);
			if (s.tris != null && t.kind == ShapeKind.Capsule && t.tris == null) return s.tris.Overlaps(t.a, t.b, t.radius);
			if (s.kind == ShapeKind.Capsule && t.kind == ShapeKind.Capsule)
			{
				double R = s.radius + t.radius;
				return SegmentSegment(s.a, s.b, t.a, t.b, out _, out _) <= R * R;
			}
			if (s.kind == ShapeKind.Capsule) return SegmentBoxSqrDistance(s.a, s.b, t) <= s.radius * s.radius;
			if (t.kind == ShapeKind.Capsule) return SegmentBoxSqrDistance(t.a, t.b, s) <= t.radius * t.radius;
			return BoxBox(s, t);
		}

		/// <summary>Separating-axis test of two oriented boxes.</summary>
		internal static bool BoxBox(in Shape A, in Shape B)
		{
			const double eps = 1e-9;
			double[] ea = { A.half.x, A.half.y, A.half.z }, eb = { B.half.x, B.half.y, B.half.z };
			double[,] R = new double[3, 3], AR = new double[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
				{
					R[i, j] = D3.Dot(A.Axis(i), B.Axis(j));
					AR[i, j] = Math.Abs(R[i, j]) + eps;
				}
			D3 tv = B.center - A.center;
			double[] t = { D3.Dot(tv, A.ax), D3.Dot(tv, A.ay), D3.Dot(tv, A.az) };
			for (int i = 0; i < 3; i++)
				if (Math.Abs(t[i]) > ea[i] + eb[0] * AR[i, 0] + eb[1] * AR[i, 1] + eb[2] * AR[i, 2]) return false;
			for (int j = 0; j < 3; j++)
				if (Math.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > ea[0] * AR[0, j] + ea[1] * AR[1, j] + ea[2] * AR[2, j] + eb[j]) return false;
			for (int i = 0; i < 3; i++)
			{
				int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
				for (int j = 0; j < 3; j++)
				{
					int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
					double ra = ea[i1] * AR[i2, j] + ea[i2] * AR[i1, j];
					double rb = eb[j1] * AR[i, j2] + eb[j2] * AR[i, j1];
					if (Math.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb) return false;
				}
			}
			return true;
		}

		/// <summary>Sphere against the shape's axis-aligned bounds (what Unity 4's OverlapSphere tests).</summary>
		internal static bool SphereAabb(D3 c, double r, in Shape s)
		{
			if (s.kind == ShapeKind.None) return false;
			double dx = Math.Max(Math.Max(s.min.x - c.x, c.x - s.max.x), 0);
			double dy = Math.Max(Math.Max(s.min.y - c.y, c.y - s.max.y), 0);
			double dz = Math.Max(Math.Max(s.min.z - c.z, c.z - s.max.z), 0);
			return dx * dx + dy * dy + dz * dz <= r * r;
		}

		// ---------- rays ----------
		/// <summary>Does the ray (unit d) meet the box [min - r, max + r] before maxDist?</summary>
		internal static bool RayAabb(D3 o, D3 d, in Shape s, double r, double maxDist)
		{
			double tmin = 0, tmax = maxDist;
			for (int i = 0; i < 3; i++)
			{
				double oi = o[i], di = d[i], lo = s.min[i] - r, hi = s.max[i] + r;
				if (Math.Abs(di) < 1e-15) { if (oi < lo || oi > hi) return false; continue; }
				double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { double tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			return true;
		}

		static bool RaySphere(D3 o, D3 d, D3 c, double R, out double t, out D3 n)
		{
			t = 0; n = D3.Zero;
			D3 m = o - c;
			double b = D3.Dot(m, d), cc = m.SqrLength - R * R;
			if (cc > 0 && b > 0) return false;
			double disc = b * b - cc;
			if (disc < 0) return false;
			t = -b - Math.Sqrt(disc);
			if (t < 0) return false;
			n = R > 0 ? (m + d * t) / R : -d;
			return true;
		}

		/// <summary>First entry of the ray (unit d, origin outside) into the capsule a-b of radius R.</summary>
		internal static bool RayCapsule(D3 o, D3 d, D3 a, D3 b, double R, out double t, out D3 n)
		{
			double best = double.PositiveInfinity;
			D3 bestN = D3.Zero;
			D3 ba = b - a, oa = o - a;
			double baba = ba.SqrLength;
			if (baba > 1e-18)
			{
				double bard = D3.Dot(ba, d), baoa = D3.Dot(ba, oa), rdoa = D3.Dot(d, oa), oaoa = oa.SqrLength;
				double A = baba - bard * bard, B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - R * R * baba;
				if (A > 1e-12 * baba)
				{
					double h = B * B - A * C;
					if (h >= 0)
					{
						double tt = (-B - Math.Sqrt(h)) / A, y = baoa + tt * bard;
						if (tt >= 0 && y >= 0 && y <= baba)
						{
							best = tt;
							bestN = (oa + d * tt - ba * (y / baba)).Normalized;
						}
					}
				}
			}
			if (RaySphere(o, d, a, R, out double t1, out D3 n1) && t1 < best) { best = t1; bestN = n1; }
			if (baba > 0 && RaySphere(o, d, b, R, out double t2, out D3 n2) && t2 < best) { best = t2; bestN = n2; }
			t = best; n = bestN;
			return !double.IsPositiveInfinity(best);
		}

		/// <summary>Ray against an axis-aligned box of half extents h about the origin (local space).</summary>
		static bool RayLocalBox(D3 o, D3 d, D3 h, out double t, out D3 n)
		{
			t = 0; n = D3.Zero;
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			int axis = -1; double sign = 0;
			for (int i = 0; i < 3; i++)
			{
				double oi = o[i], di = d[i], hi = h[i];
				if (Math.Abs(di) < 1e-15) { if (oi < -hi || oi > hi) return false; continue; }
				double t1 = (-hi - oi) / di, t2 = (hi - oi) / di, s = -1;
				if (t1 > t2) { double tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0) return false;
			t = tmin;
			n = D3.Axis(axis) * sign;
			return true;
		}

		/// <summary>A sphere of radius r (a ray when r is 0) sent from o along unit d against the shape:
		/// the travelled distance, the surface normal and the contact point. Shapes that the sphere
		/// already overlaps at the start are not hit, as in Unity.</summary>
		internal static bool Cast(in Shape s, D3 o, D3 d, double r, double maxDist, out double t, out D3 normal, out D3 point)
		{
			t = 0; normal = D3.Zero; point = D3.Zero;
			if (s.kind == ShapeKind.None || maxDist < 0) return false;
			if (!RayAabb(o, d, s, r, maxDist)) return false;
			if (s.tris != null) return s.tris.Cast(o, d, r, maxDist, out t, out normal, out point, out _, out _);
			if (PointInside(s, o, r)) return false;
			if (s.kind == ShapeKind.Capsule)
			{
				if (!RayCapsule(o, d, s.a, s.b, s.radius + r, out t, out normal) || t > maxDist) return false;
				point = o + d * t - normal * r;
				return true;
			}
			// box: in its own frame; inflated by r it is the union of three slabs and twelve edge capsules
			D3 lo = s.ToLocal(o), ld = new D3(D3.Dot(d, s.ax), D3.Dot(d, s.ay), D3.Dot(d, s.az)), h = s.half;
			double best = double.PositiveInfinity; D3 bestN = D3.Zero;
			if (r <= 0)
			{
				if (RayLocalBox(lo, ld, h, out double bt, out D3 bn)) { best = bt; bestN = bn; }
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					D3 hh = h + D3.Axis(i) * r;
					if (RayLocalBox(lo, ld, hh, out double bt, out D3 bn) && bt < best) { best = bt; bestN = bn; }
				}
				for (int i = 0; i < 3; i++)
				{
					int j = (i + 1) % 3, k = (i + 2) % 3;
					D3 ei = D3.Axis(i) * h[i];
					for (int sj = -1; sj <= 1; sj += 2)
						for (int sk = -1; sk <= 1; sk += 2)
						{
							D3 c = D3.Axis(j) * (sj * h[j]) + D3.Axis(k) * (sk * h[k]);
							if (RayCapsule(lo, ld, c - ei, c + ei, r, out double ct, out D3 cn) && ct < best) { best = ct; bestN = cn; }
						}
				}
			}
			if (double.IsPositiveInfinity(best) || best > maxDist) return false;
			t = best;
			normal = s.LocalToWorldDir(bestN).Normalized;
			point = r > 0 ? ClosestOnBox(s, o + d * t) : o + d * t;
			return true;
		}

		/// <summary>A capsule (or sphere) mover swept along unit d against a shape: the smallest distance
		/// over spheres placed along its segment (exact for spheres, close for capsules). Shapes that
		/// the mover overlaps at the start are not hit.</summary>
		internal static bool Sweep(in Shape mover, D3 d, double maxDist, in Shape target, out double t, out D3 normal, out D3 point)
		{
			t = 0; normal = D3.Zero; point = D3.Zero;
			if (target.kind == ShapeKind.None || mover.kind != ShapeKind.Capsule) return false;
			// the box the mover sweeps through must meet the target's
			D3 end = d * maxDist;
			if (!double.IsInfinity(maxDist))
			{
				D3 smin = D3.Min(mover.min, mover.min + end), smax = D3.Max(mover.max, mover.max + end);
				if (smin.x > target.max.x || target.min.x > smax.x || smin.y > target.max.y || target.min.y > smax.y || smin.z > target.max.z || target.min.z > smax.z) return false;
			}
			if (target.tris == null && Overlap(mover, target)) return false;
			double len = (mover.b - mover.a).Length, r = mover.radius;
			int n = len <= 0 ? 1 : (int)Math.Min(32, Math.Ceiling(len / Math.Max(r * 0.5, 1e-6)) + 1);
			bool found = false;
			for (int i = 0; i < n; i++)
			{
				D3 p = n == 1 ? mover.a : mover.a + (mover.b - mover.a) * ((double)i / (n - 1));
				if (Cast(target, p, d, r, maxDist, out double ti, out D3 ni, out D3 pi) && (!found || ti < t))
				{
					found = true; t = ti; normal = ni; point = pi;
				}
			}
			return found;
		}
	}
}
