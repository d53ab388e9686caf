// Stand-in for the Unity engine's Vector3: a 3-D vector of floats with Unity's operators and helpers.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>, IFormattable
	{
		public const float kEpsilon = 0.00001F;
		public const float kEpsilonNormalSqrt = 1e-15F;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0F; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }

		public static Vector3 zero { get { return new Vector3(0F, 0F, 0F); } }
		public static Vector3 one { get { return new Vector3(1F, 1F, 1F); } }
		public static Vector3 up { get { return new Vector3(0F, 1F, 0F); } }
		public static Vector3 down { get { return new Vector3(0F, -1F, 0F); } }
		public static Vector3 left { get { return new Vector3(-1F, 0F, 0F); } }
		public static Vector3 right { get { return new Vector3(1F, 0F, 0F); } }
		public static Vector3 forward { get { return new Vector3(0F, 0F, 1F); } }
		public static Vector3 back { get { return new Vector3(0F, 0F, -1F); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			if (mag > kEpsilon) return value / mag;
			return zero;
		}
		public void Normalize() { this = Normalize(this); }
		public Vector3 normalized { get { return Normalize(this); } }

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(
				lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.x * rhs.y - lhs.y * rhs.x);
		}
		public static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Spherical interpolation: the direction turns on the great circle, the length is interpolated linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float magA = a.magnitude, magB = b.magnitude;
			if (magA < kEpsilon || magB < kEpsilon) return LerpUnclamped(a, b, t);
			Vector3 dirA = a / magA, dirB = b / magB;
			float length = magA + (magB - magA) * t;
			float dot = Mathf.Clamp(Dot(dirA, dirB), -1F, 1F);
			if (dot > 1F - kEpsilon) return LerpUnclamped(dirA, dirB, t).normalized * length;
			Vector3 axis;
			if (dot < -1F + kEpsilon) axis = AnyPerpendicular(dirA);
			else axis = Cross(dirA, dirB).normalized;
			float angle = (float)Math.Acos(dot) * t;
			return Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * dirA * length;
		}

		internal static Vector3 AnyPerpendicular(Vector3 v)
		{
			Vector3 other = Math.Abs(v.x) < 0.9F ? right : up;
			return Cross(v, other).normalized;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float toX = target.x - current.x, toY = target.y - current.y, toZ = target.z - current.z;
			float sqDist = toX * toX + toY * toY + toZ * toZ;
			if (sqDist == 0 || (maxDistanceDelta >= 0 && sqDist <= maxDistanceDelta * maxDistanceDelta)) return target;
			float dist = (float)Math.Sqrt(sqDist);
			return new Vector3(current.x + toX / dist * maxDistanceDelta,
				current.y + toY / dist * maxDistanceDelta,
				current.z + toZ / dist * maxDistanceDelta);
		}

		static float ClampedMove(float lhs, float rhs, float clampedDelta)
		{
			float delta = rhs - lhs;
			if (delta > 0F) return lhs + Math.Min(delta, clampedDelta);
			return lhs - Math.Min(-delta, clampedDelta);
		}

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float curMag = current.magnitude, tgtMag = target.magnitude;
			if (curMag > kEpsilon && tgtMag > kEpsilon)
			{
				Vector3 curDir = current / curMag, tgtDir = target / tgtMag;
				float dot = Dot(curDir, tgtDir);
				if (dot > 1F - kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
				Vector3 axis;
				float angle;
				if (dot < -1F + kEpsilon)
				{
					axis = AnyPerpendicular(curDir);
					angle = Mathf.PI;
				}
				else
				{
					axis = Cross(curDir, tgtDir).normalized;
					angle = (float)Math.Acos(dot);
				}
				// a negative delta turns away from target, but never past the opposite direction
				float step = Math.Max(Math.Min(maxRadiansDelta, angle), angle - Mathf.PI);
				Vector3 rotated = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * curDir;
				return rotated * ClampedMove(curMag, tgtMag, maxMagnitudeDelta);
			}
			return MoveTowards(current, target, maxMagnitudeDelta);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Mathf.Max(0.0001F, smoothTime);
			float omega = 2F / smoothTime;
			float x = omega * deltaTime;
			float exp = 1F / (1F + x + 0.48F * x * x + 0.235F * x * x * x);
			Vector3 change = current - target;
			Vector3 originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			float sqDist = change.sqrMagnitude;
			if (sqDist > maxChange * maxChange)
			{
				float mag = (float)Math.Sqrt(sqDist);
				change = change / mag * maxChange;
			}
			target = current - change;
			Vector3 temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			Vector3 output = target + (change + temp) * exp;
			Vector3 origMinusCurrent = originalTo - current;
			Vector3 outMinusOrig = output - originalTo;
			if (Dot(origMinusCurrent, outMinusOrig) > 0)
			{
				output = originalTo;
				currentVelocity = deltaTime > 0F ? (output - originalTo) / deltaTime : zero;
			}
			return output;
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt) return 0F;
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			float sqrMag = vector.sqrMagnitude;
			if (sqrMag > maxLength * maxLength)
			{
				float mag = (float)Math.Sqrt(sqrMag);
				return new Vector3(vector.x / mag * maxLength, vector.y / mag * maxLength, vector.z / mag * maxLength);
			}
			return vector;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqrMag = Dot(onNormal, onNormal);
			if (sqrMag < Mathf.Epsilon) return zero;
			float dot = Dot(vector, onNormal);
			return new Vector3(onNormal.x * dot / sqrMag, onNormal.y * dot / sqrMag, onNormal.z * dot / sqrMag);
		}
		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
		{
			float sqrMag = Dot(planeNormal, planeNormal);
			if (sqrMag < Mathf.Epsilon) return vector;
			float dot = Dot(vector, planeNormal);
			return new Vector3(vector.x - planeNormal.x * dot / sqrMag,
				vector.y - planeNormal.y * dot / sqrMag,
				vector.z - planeNormal.z * dot / sqrMag);
		}
		/// <summary>Unity 4's (obsolete) Exclude: fromThat without its component along excludeThis,
		/// fromThat - Project(fromThat, excludeThis) (the same as ProjectOnPlane(fromThat, excludeThis)).</summary>
		[System.Obsolete("Use Vector3.ProjectOnPlane instead.")]
		public static Vector3 Exclude(Vector3 excludeThis, Vector3 fromThat) { return fromThat - Project(fromThat, excludeThis); }
		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal)
		{
			float factor = -2F * Dot(inNormal, inDirection);
			return new Vector3(factor * inNormal.x + inDirection.x, factor * inNormal.y + inDirection.y, factor * inNormal.z + inDirection.z);
		}

		public static Vector3 Min(Vector3 lhs, Vector3 rhs) { return new Vector3(Mathf.Min(lhs.x, rhs.x), Mathf.Min(lhs.y, rhs.y), Mathf.Min(lhs.z, rhs.z)); }
		public static Vector3 Max(Vector3 lhs, Vector3 rhs) { return new Vector3(Mathf.Max(lhs.x, rhs.x), Mathf.Max(lhs.y, rhs.y), Mathf.Max(lhs.z, rhs.z)); }

		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
		{
			normal = Normalize(normal);
			if (normal.sqrMagnitude < kEpsilon) normal = forward;
			tangent = tangent - normal * Dot(normal, tangent);
			tangent = Normalize(tangent);
			if (tangent.sqrMagnitude < kEpsilon) tangent = AnyPerpendicular(normal);
		}
		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal)
		{
			OrthoNormalize(ref normal, ref tangent);
			binormal = binormal - normal * Dot(normal, binormal) - tangent * Dot(tangent, binormal);
			binormal = Normalize(binormal);
			if (binormal.sqrMagnitude < kEpsilon) binormal = Cross(normal, tangent).normalized;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
		}
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Vector3 && Equals((Vector3)other); }
		public bool Equals(Vector3 other) { return x == other.x && y == other.y && z == other.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString(null, null); }
		public string ToString(string format) { return ToString(format, null); }
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F1";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return string.Format("({0}, {1}, {2})", x.ToString(format, formatProvider), y.ToString(format, formatProvider), z.ToString(format, formatProvider));
		}
	}
}
