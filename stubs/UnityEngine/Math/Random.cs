// Stand-in for the Unity engine's Random: a static, seeded xorshift128 generator so runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static uint s0, s1, s2, s3;

		/// <summary>
		/// The static constructor seeds with 0, so every run produces the same sequence until
		/// InitState is called, unlike Unity, whose generator starts from a seed that differs
		/// between runs.
		/// </summary>
		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// Uniform in [0, 1], both ends included.
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		// Both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// Max excluded; returns min when min == max; when min > max the result lies in (max, min].
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + (long)(NextUInt() % (uint)((long)maxExclusive - minInclusive)));
			if (minInclusive > maxExclusive)
				return (int)(minInclusive - (long)(NextUInt() % (uint)((long)minInclusive - maxExclusive)));
			return minInclusive;
		}

		static float Signed() { return value * 2F - 1F; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Signed(), Signed(), Signed());
					if (v.sqrMagnitude <= 1F) return v;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Signed(), Signed());
					if (v.sqrMagnitude <= 1F) return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Signed(), Signed(), Signed());
					float sq = v.sqrMagnitude;
					if (sq > 1e-6F && sq <= 1F) return v / (float)Math.Sqrt(sq);
				}
			}
		}

		public static Quaternion rotation
		{
			get
			{
				while (true)
				{
					Quaternion q = new Quaternion(Signed(), Signed(), Signed(), Signed());
					float sq = Quaternion.Dot(q, q);
					if (sq > 1e-6F && sq <= 1F) return Quaternion.Normalize(q);
				}
			}
		}

		// Shoemake's method: uniformly distributed over all rotations.
		public static Quaternion rotationUniform
		{
			get
			{
				double u1 = value, u2 = value, u3 = value;
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				double t2 = 2.0 * Math.PI * u2, t3 = 2.0 * Math.PI * u3;
				return new Quaternion((float)(a * Math.Sin(t2)), (float)(a * Math.Cos(t2)), (float)(b * Math.Sin(t3)), (float)(b * Math.Cos(t3)));
			}
		}

		public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
		public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
		{
			return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
		}
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
		{
			return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
		}
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			float h = Mathf.Lerp(hueMin, hueMax, value);
			float s = Mathf.Lerp(saturationMin, saturationMax, value);
			float v = Mathf.Lerp(valueMin, valueMax, value);
			Color result = Color.HSVToRGB(h, s, v, true);
			result.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return result;
		}
	}
}
