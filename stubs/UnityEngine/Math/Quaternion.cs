// Stand-in for the Unity engine's Quaternion: rotations with Unity's ZXY Euler convention, slerp and look/from-to helpers.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>, IFormattable
	{
		public const float kEpsilon = 0.000001F;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
		}

		public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2F, y2 = rotation.y * 2F, z2 = rotation.z * 2F;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			Vector3 res;
			res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
			return res;
		}

		static bool IsEqualUsingDot(float dot) { return dot > 1.0f - kEpsilon; }

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return IsEqualUsingDot(Dot(lhs, rhs)); }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1.0F);
			return IsEqualUsingDot(dot) ? 0.0f : (float)Math.Acos(dot) * 2.0F * Mathf.Rad2Deg;
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon) return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}
		public void Normalize() { this = Normalize(this); }
		public Quaternion normalized { get { return Normalize(this); } }

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		// Euler angles in degrees, applied Z first, then X, then Y (Unity's order).
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Mathf.Deg2Rad * 0.5, hy = y * Mathf.Deg2Rad * 0.5, hz = z * Mathf.Deg2Rad * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// q = qy * qx * qz
			double qx = cy * sx * cz + sy * cx * sz;
			double qy = sy * cx * cz - cy * sx * sz;
			double qz = cy * cx * sz - sy * sx * cz;
			double qw = cy * cx * cz + sy * sx * sz;
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		static float MakePositive(double degrees)
		{
			degrees %= 360.0;
			if (degrees < 0) degrees += 360.0;
			float f = (float)degrees;
			if (f >= 360F) f -= 360F;
			return f;
		}

		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
				double m00 = 1 - 2 * (qy * qy + qz * qz);
				double m02 = 2 * (qx * qz + qw * qy);
				double m10 = 2 * (qx * qy + qw * qz);
				double m11 = 1 - 2 * (qx * qx + qz * qz);
				double m12 = 2 * (qy * qz - qw * qx);
				double m20 = 2 * (qx * qz - qw * qy);
				double m22 = 1 - 2 * (qx * qx + qy * qy);
				double sinX = -m12;
				if (sinX > 1) sinX = 1;
				if (sinX < -1) sinX = -1;
				double ax = Math.Asin(sinX), ay, az;
				if (Math.Abs(sinX) < 0.9999999)
				{
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(m10, m11);
				}
				else
				{
					// gimbal lock: fold the Z turn into Y
					ay = Math.Atan2(-m20, m00);
					az = 0;
				}
				const double r2d = 180.0 / Math.PI;
				return new Vector3(MakePositive(ax * r2d), MakePositive(ay * r2d), MakePositive(az * r2d));
			}
			set { this = Euler(value); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag < Vector3.kEpsilon) return identity;
			axis = axis / mag;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			Quaternion q = Normalize(this);
			if (q.w < 0) q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
			angle = 2.0f * (float)Math.Acos(Math.Min(q.w, 1F)) * Mathf.Rad2Deg;
			float s = (float)Math.Sqrt(Math.Max(0.0, 1.0 - q.w * q.w));
			if (s > 0.00001F) axis = new Vector3(q.x / s, q.y / s, q.z / s);
			else
			{
				angle = 0F;
				axis = new Vector3(1F, 0F, 0F);
			}
		}

		static Quaternion FromBasis(Vector3 right, Vector3 up, Vector3 fwd)
		{
			// columns are right, up, forward
			float m00 = right.x, m01 = up.x, m02 = fwd.x;
			float m10 = right.y, m11 = up.y, m12 = fwd.y;
			float m20 = right.z, m21 = up.z, m22 = fwd.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0F)
			{
				float s = (float)Math.Sqrt(trace + 1F) * 2F;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25F * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1F + m00 - m11 - m22) * 2F;
				q = new Quaternion(0.25F * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1F + m11 - m00 - m22) * 2F;
				q = new Quaternion((m01 + m10) / s, 0.25F * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1F + m22 - m00 - m11) * 2F;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25F * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			// A forward vector near zero returns identity here with no message, while Unity also
			// logs a warning that the look rotation viewing vector is zero.
			if (forward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) return identity;
			Vector3 fwd = forward.normalized;
			Vector3 right = Vector3.Cross(upwards, fwd);
			if (right.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon)
				return FromToRotation(Vector3.forward, fwd);
			right = right.normalized;
			Vector3 up = Vector3.Cross(fwd, right);
			return FromBasis(right, up, fwd);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			float fromMag = fromDirection.magnitude, toMag = toDirection.magnitude;
			if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon) return identity;
			Vector3 from = fromDirection / fromMag, to = toDirection / toMag;
			float d = Vector3.Dot(from, to);
			if (d >= 1F - kEpsilon) return identity;
			if (d <= -1F + kEpsilon)
			{
				Vector3 axis = Vector3.AnyPerpendicular(from);
				return new Quaternion(axis.x, axis.y, axis.z, 0F);
			}
			Vector3 c = Vector3.Cross(from, to);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1F + d));
		}

		public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) { this = FromToRotation(fromDirection, toDirection); }
		public void SetLookRotation(Vector3 view) { this = LookRotation(view, Vector3.up); }
		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			a = Normalize(a);
			b = Normalize(b);
			double dot = Dot(a, b);
			if (dot < 0)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			double wa, wb;
			if (dot > 0.9995)
			{
				wa = 1.0 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(Math.Min(dot, 1.0));
				double sinTheta = Math.Sin(theta);
				wa = Math.Sin((1.0 - t) * theta) / sinTheta;
				wb = Math.Sin(t * theta) / sinTheta;
			}
			return Normalize(new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
				(float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0F) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			float s = 1F - t;
			return Normalize(new Quaternion(a.x * s + b.x * t, a.y * s + b.y * t, a.z * s + b.z * t, a.w * s + b.w * t));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0.0f) return to;
			return SlerpUnclamped(from, to, Math.Min(1.0f, maxDegreesDelta / angle));
		}

		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString() { return ToString(null, null); }
		public string ToString(string format) { return ToString(format, null); }
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F1";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return string.Format("({0}, {1}, {2}, {3})", x.ToString(format, formatProvider), y.ToString(format, formatProvider),
				z.ToString(format, formatProvider), w.ToString(format, formatProvider));
		}
	}
}
