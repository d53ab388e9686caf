// Stand-in for the Unity engine's non-convex mesh collider geometry: the mesh's triangles in world
// space with a bounding-volume tree, and the one-sided ray, sphere-sweep and overlap tests on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class TriMesh
	{
		// per triangle (in tree order): corners, unit face normal (Cross(b - a, c - a)), source index
		D3[] A = new D3[0], B = new D3[0], C = new D3[0], N = new D3[0];
		int[] Src = new int[0];
		// tree: node bounds, and either children (left, left + 1 .. stored as index) or a leaf range
		D3[] nMin = new D3[0], nMax = new D3[0];
		int[] nLeft = new int[0], nStart = new int[0], nCount = new int[0];
		int nodeCount;
		double[] keys; // scratch for building
		public D3 min, max;
		public int Count { get { return A.Length; } }

		// cache key
		internal Mesh keyMesh; internal int keyVerts = -1; internal Bounds keyBounds; internal Matrix4x4 keyMatrix;

		internal static TriMesh Build(Vector3[] verts, int[] tris, Matrix4x4 m)
		{
			var t = new TriMesh();
			var w = new D3[verts.Length];
			for (int i = 0; i < verts.Length; i++) w[i] = D3.From(m.MultiplyPoint3x4(verts[i]));
			var la = new List<D3>(); var lb = new List<D3>(); var lc = new List<D3>(); var ln = new List<D3>(); var ls = new List<int>();
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int i0 = tris[i], i1 = tris[i + 1], i2 = tris[i + 2];
				if ((uint)i0 >= (uint)w.Length || (uint)i1 >= (uint)w.Length || (uint)i2 >= (uint)w.Length) continue;
				D3 n = D3.Cross(w[i1] - w[i0], w[i2] - w[i0]);
				if (n.SqrLength <= 1e-24) continue; // degenerate
				la.Add(w[i0]); lb.Add(w[i1]); lc.Add(w[i2]); ln.Add(n.Normalized); ls.Add(i / 3);
			}
			int count = la.Count;
			var order = new int[count];
			var cen = new D3[count];
			for (int i = 0; i < count; i++) { order[i] = i; cen[i] = (la[i] + lb[i] + lc[i]) / 3.0; }
			int cap = Math.Max(1, 2 * count);
			t.nMin = new D3[cap]; t.nMax = new D3[cap]; t.nLeft = new int[cap]; t.nStart = new int[cap]; t.nCount = new int[cap];
			if (count > 0) t.BuildNode(order, 0, count, la, lb, lc, cen);
			t.A = new D3[count]; t.B = new D3[count]; t.C = new D3[count]; t.N = new D3[count]; t.Src = new int[count];
			for (int i = 0; i < count; i++) { int o = order[i]; t.A[i] = la[o]; t.B[i] = lb[o]; t.C[i] = lc[o]; t.N[i] = ln[o]; t.Src[i] = ls[o]; }
			if (count > 0) { t.min = t.nMin[0]; t.max = t.nMax[0]; }
			t.keys = null;
			return t;
		}

		int BuildNode(int[] order, int start, int count, List<D3> la, List<D3> lb, List<D3> lc, D3[] cen)
		{
			int node = nodeCount++;
			D3 mn = new D3(double.MaxValue, double.MaxValue, double.MaxValue), mx = -mn;
			D3 cmn = mn, cmx = mx;
			for (int i = start; i < start + count; i++)
			{
				int o = order[i];
				mn = D3.Min(mn, D3.Min(la[o], D3.Min(lb[o], lc[o])));
				mx = D3.Max(mx, D3.Max(la[o], D3.Max(lb[o], lc[o])));
				cmn = D3.Min(cmn, cen[o]); cmx = D3.Max(cmx, cen[o]);
			}
			nMin[node] = mn; nMax[node] = mx;
			D3 ext = cmx - cmn;
			int axis = ext.x >= ext.y && ext.x >= ext.z ? 0 : ext.y >= ext.z ? 1 : 2;
			if (count <= 4 || ext[axis] <= 0)
			{
				nLeft[node] = -1; nStart[node] = start; nCount[node] = count;
				return node;
			}
			if (keys == null || keys.Length < order.Length) keys = new double[order.Length];
			for (int i = start; i < start + count; i++) keys[i] = cen[order[i]][axis];
			Array.Sort(keys, order, start, count);
			int half = count / 2;
			int l = BuildNode(order, start, half, la, lb, lc, cen);
			int r = BuildNode(order, start + half, count - half, la, lb, lc, cen);
			nLeft[node] = l; nStart[node] = r; nCount[node] = 0;
			return node;
		}

		static bool RayBox(D3 o, D3 inv, D3 mn, D3 mx, double r, double maxDist)
		{
			double tmin = 0, tmax = maxDist;
			for (int i = 0; i < 3; i++)
			{
				double lo = mn[i] - r, hi = mx[i] + r, oi = o[i], iv = inv[i];
				if (double.IsInfinity(iv)) { if (oi < lo || oi > hi) return false; continue; }
				double t1 = (lo - oi) * iv, t2 = (hi - oi) * iv;
				if (t1 > t2) { double tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			return true;
		}

		/// <summary>A ray (r = 0, Möller–Trumbore) or a sphere of radius r sent from o along unit d:
		/// the nearest front-facing triangle met (a triangle seen from behind is passed, and one the
		/// sphere already touches at the start is skipped).</summary>
		internal bool Cast(D3 o, D3 d, double r, double maxDist, out double t, out D3 normal, out D3 point, out int tri, out D3 bary)
		{
			t = double.PositiveInfinity; normal = D3.Zero; point = D3.Zero; tri = -1; bary = D3.Zero;
			if (A.Length == 0) return false;
			D3 inv = new D3(1.0 / d.x, 1.0 / d.y, 1.0 / d.z);
			double best = maxDist;
			bool found = false;
			var stack = new int[64]; int sp = 0; stack[sp++] = 0;
			while (sp > 0)
			{
				int node = stack[--sp];
				if (!RayBox(o, inv, nMin[node], nMax[node], r, best)) continue;
				if (nLeft[node] >= 0)
				{
					if (sp + 2 > stack.Length) Array.Resize(ref stack, stack.Length * 2);
					stack[sp++] = nLeft[node]; stack[sp++] = nStart[node];
					continue;
				}
				for (int i = nStart[node], e = nStart[node] + nCount[node]; i < e; i++)
				{
					D3 n = N[i];
					if (D3.Dot(d, n) >= 0) continue; // back face (or parallel)
					if (r <= 0)
					{
						D3 e1 = B[i] - A[i], e2 = C[i] - A[i];
						D3 pv = D3.Cross(d, e2);
						double det = D3.Dot(e1, pv);
						if (det <= 1e-18) continue;
						double invDet = 1.0 / det;
						D3 tv = o - A[i];
						double u = D3.Dot(tv, pv) * invDet;
						if (u < 0 || u > 1) continue;
						D3 qv = D3.Cross(tv, e1);
						double v = D3.Dot(d, qv) * invDet;
						if (v < 0 || u + v > 1) continue;
						double tt = D3.Dot(e2, qv) * invDet;
						if (tt < 0 || tt > best) continue;
						best = tt; found = true; t = tt; normal = n; point = o + d * tt; tri = Src[i]; bary = new D3(1 - u - v, u, v);
					}
					else
					{
						if ((o - ClosestOnTriangle(o, A[i], B[i], C[i])).SqrLength < r * r) continue; // touching at the start
						double tt = double.PositiveInfinity; D3 tn = D3.Zero;
						double dist0 = D3.Dot(o - A[i], n);
						if (dist0 >= r)
						{
							double ft = (dist0 - r) / -D3.Dot(d, n);
							D3 p = o + d * ft - n * r;
							if (InTriangle(p, A[i], B[i], C[i], n)) { tt = ft; tn = n; }
						}
						if (double.IsPositiveInfinity(tt))
						{
							if (Geo.RayCapsule(o, d, A[i], B[i], r, out double c1, out D3 n1) && c1 < tt) { tt = c1; tn = n1; }
							if (Geo.RayCapsule(o, d, B[i], C[i], r, out double c2, out D3 n2) && c2 < tt) { tt = c2; tn = n2; }
							if (Geo.RayCapsule(o, d, C[i], A[i], r, out double c3, out D3 n3) && c3 < tt) { tt = c3; tn = n3; }
						}
						if (tt > best) continue;
						best = tt; found = true; t = tt; normal = tn; tri = Src[i];
						point = ClosestOnTriangle(o + d * tt, A[i], B[i], C[i]);
						bary = Bary(point, A[i], B[i], C[i]);
					}
				}
			}
			return found;
		}

		/// <summary>Does the segment p-q come within r of any triangle (touching counts)?</summary>
		internal bool Overlaps(D3 p, D3 q, double r)
		{
			if (A.Length == 0) return false;
			D3 rr = new D3(r, r, r), smin = D3.Min(p, q) - rr, smax = D3.Max(p, q) + rr;
			var stack = new int[64]; int sp = 0; stack[sp++] = 0;
			while (sp > 0)
			{
				int node = stack[--sp];
				D3 mn = nMin[node], mx = nMax[node];
				if (smin.x > mx.x || mn.x > smax.x || smin.y > mx.y || mn.y > smax.y || smin.z > mx.z || mn.z > smax.z) continue;
				if (nLeft[node] >= 0)
				{
					if (sp + 2 > stack.Length) Array.Resize(ref stack, stack.Length * 2);
					stack[sp++] = nLeft[node]; stack[sp++] = nStart[node];
					continue;
				}
				for (int i = nStart[node], e = nStart[node] + nCount[node]; i < e; i++)
					if (SegmentTriangleSqrDistance(p, q, A[i], B[i], C[i], N[i]) <= r * r) return true;
			}
			return false;
		}

		static bool InTriangle(D3 p, D3 a, D3 b, D3 c, D3 n)
		{
			const double eps = -1e-12;
			return D3.Dot(D3.Cross(b - a, p - a), n) >= eps && D3.Dot(D3.Cross(c - b, p - b), n) >= eps && D3.Dot(D3.Cross(a - c, p - c), n) >= eps;
		}

		static D3 Bary(D3 p, D3 a, D3 b, D3 c)
		{
			D3 v0 = b - a, v1 = c - a, v2 = p - a;
			double d00 = D3.Dot(v0, v0), d01 = D3.Dot(v0, v1), d11 = D3.Dot(v1, v1), d20 = D3.Dot(v2, v0), d21 = D3.Dot(v2, v1);
			double den = d00 * d11 - d01 * d01;
			if (Math.Abs(den) < 1e-300) return new D3(1, 0, 0);
			double v = (d11 * d20 - d01 * d21) / den, w = (d00 * d21 - d01 * d20) / den;
			return new D3(1 - v - w, v, w);
		}

		/// <summary>The point of triangle abc closest to p.</summary>
		internal static D3 ClosestOnTriangle(D3 p, D3 a, D3 b, D3 c)
		{
			D3 ab = b - a, ac = c - a, ap = p - a;
			double d1 = D3.Dot(ab, ap), d2 = D3.Dot(ac, ap);
			if (d1 <= 0 && d2 <= 0) return a;
			D3 bp = p - b;
			double d3 = D3.Dot(ab, bp), d4 = D3.Dot(ac, bp);
			if (d3 >= 0 && d4 <= d3) return b;
			double vc = d1 * d4 - d3 * d2;
			if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
			D3 cp = p - c;
			double d5 = D3.Dot(ab, cp), d6 = D3.Dot(ac, cp);
			if (d6 >= 0 && d5 <= d6) return c;
			double vb = d5 * d2 - d1 * d6;
			if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
			double va = d3 * d6 - d5 * d4;
			if (va <= 0 && (d4 - d3) >= 0 && (d5 - d6) >= 0) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			double den = 1.0 / (va + vb + vc);
			return a + ab * (vb * den) + ac * (vc * den);
		}

		static double SegmentTriangleSqrDistance(D3 p, D3 q, D3 a, D3 b, D3 c, D3 n)
		{
			// crossing the triangle
			double dp = D3.Dot(p - a, n), dq = D3.Dot(q - a, n);
			if ((dp <= 0 && dq >= 0) || (dp >= 0 && dq <= 0))
			{
				double den = dp - dq;
				D3 x = Math.Abs(den) > 1e-300 ? p + (q - p) * (dp / den) : p;
				if (InTriangle(x, a, b, c, n)) return 0;
			}
			double best = (p - ClosestOnTriangle(p, a, b, c)).SqrLength;
			best = Math.Min(best, (q - ClosestOnTriangle(q, a, b, c)).SqrLength);
			best = Math.Min(best, Geo.SegmentSegment(p, q, a, b, out _, out _));
			best = Math.Min(best, Geo.SegmentSegment(p, q, b, c, out _, out _));
			best = Math.Min(best, Geo.SegmentSegment(p, q, c, a, out _, out _));
			return best;
		}
	}
}
