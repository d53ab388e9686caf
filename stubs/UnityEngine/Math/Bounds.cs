// Stand-in for the Unity engine's Bounds: an axis-aligned bounding box stored as center and extents.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds : IEquatable<Bounds>, IFormattable
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5F;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2.0F; } set { m_Extents = value * 0.5F; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5F;
			center = min + extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public void Expand(float amount)
		{
			amount *= .5f;
			extents += new Vector3(amount, amount, amount);
		}
		public void Expand(Vector3 amount) { extents += amount * .5f; }

		public bool Contains(Vector3 point)
		{
			Vector3 mn = min, mx = max;
			return point.x >= mn.x && point.x <= mx.x && point.y >= mn.y && point.y <= mx.y && point.z >= mn.z && point.z <= mx.z;
		}

		public bool Intersects(Bounds bounds)
		{
			return min.x <= bounds.max.x && max.x >= bounds.min.x &&
				min.y <= bounds.max.y && max.y >= bounds.min.y &&
				min.z <= bounds.max.z && max.z >= bounds.min.z;
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}
		// Slab test. The distance is where the ray enters the box (negative when the origin is inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, mn = min, mx = max;
			for (int i = 0; i < 3; i++)
			{
				double oi = o[i], di = d[i];
				if (Math.Abs(di) < 1e-12)
				{
					if (oi < mn[i] || oi > mx[i])
					{
						distance = 0F;
						return false;
					}
				}
				else
				{
					double t1 = (mn[i] - oi) / di, t2 = (mx[i] - oi) / di;
					if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
					if (t1 > tmin) tmin = t1;
					if (t2 < tmax) tmax = t2;
				}
			}
			if (tmax < tmin || tmax < 0)
			{
				distance = 0F;
				return false;
			}
			distance = (float)tmin;
			return true;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 mn = min, mx = max;
			return new Vector3(Mathf.Clamp(point.x, mn.x, mx.x), Mathf.Clamp(point.y, mn.y, mx.y), Mathf.Clamp(point.z, mn.z, mx.z));
		}

		public float SqrDistance(Vector3 point)
		{
			Vector3 mn = min, mx = max;
			float sq = 0F;
			for (int i = 0; i < 3; i++)
			{
				float p = point[i];
				if (p < mn[i]) sq += (mn[i] - p) * (mn[i] - p);
				else if (p > mx[i]) sq += (p - mx[i]) * (p - mx[i]);
			}
			return sq;
		}

		public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.center == rhs.center && lhs.extents == rhs.extents; }
		public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
		public bool Equals(Bounds other) { return center.Equals(other.center) && extents.Equals(other.extents); }
		public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

		public override string ToString() { return ToString(null, null); }
		public string ToString(string format) { return ToString(format, null); }
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return string.Format("Center: {0}, Extents: {1}", m_Center.ToString(format, formatProvider), m_Extents.ToString(format, formatProvider));
		}
	}
}
