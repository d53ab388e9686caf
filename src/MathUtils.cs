/*
 * Small math helpers shared by the game: smoothing, rotation steps, signed angles, plane
 * projection, intercept courses and random helpers.
 */
using UnityEngine;

public static class MathUtils
{
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
	{
		return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
	}

	/// <summary>
	/// The critically damped spring used by Mathf.SmoothDamp, with an explicit time step so that
	/// callers running on their own clock get the same easing.
	/// </summary>
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
	{
		smoothTime = Mathf.Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float x = omega * deltaTime;
		float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
		float change = current - target;
		float originalTo = target;
		float maxChange = maxSpeed * smoothTime;
		change = Mathf.Clamp(change, -maxChange, maxChange);
		target = current - change;
		float temp = (currentVelocity + omega * change) * deltaTime;
		currentVelocity = (currentVelocity - omega * temp) * exp;
		float output = target + (change + temp) * exp;
		if ((originalTo - current > 0f) == (output > originalTo))
		{
			output = originalTo;
			currentVelocity = deltaTime > 0f ? (output - originalTo) / deltaTime : 0f;
		}
		return output;
	}

	/// <summary>
	/// Turns from toward to by at most maxDegreesDelta degrees.
	/// </summary>
	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
	{
		float angle = Quaternion.Angle(from, to);
		if (angle <= 0.0001f)
		{
			return to;
		}
		float t = Mathf.Min(1f, maxDegreesDelta / angle);
		return Quaternion.Slerp(from, to, t);
	}

	/// <summary>
	/// The angle from v1 to v2 in degrees, negative when the turn is clockwise around axis n.
	/// </summary>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Projects point onto the plane through planePoint with the given normal.
	/// </summary>
	public static Vector3 PointPlaneProjection(Vector3 point, Vector3 planeNormal, Vector3 planePoint)
	{
		Vector3 normal = planeNormal.normalized;
		float distance = Vector3.Dot(normal, point - planePoint);
		return point - normal * distance;
	}

	/// <summary>
	/// Where a projectile fired from origin at the given speed meets a target moving at a constant
	/// velocity. False when the projectile can never catch it.
	/// </summary>
	public static bool CalculateIntersection(Vector2 origin, Vector2 targetPosition, Vector2 targetVelocity, float speed, out Vector2 intersection)
	{
		float time;
		Vector2 delta = targetPosition - origin;
		bool found = InterceptTime(speed, targetVelocity.sqrMagnitude, Vector2.Dot(delta, targetVelocity), delta.sqrMagnitude, out time);
		intersection = found ? targetPosition + targetVelocity * time : targetPosition;
		return found;
	}

	public static bool CalculateIntersection(Vector3 origin, Vector3 targetPosition, Vector3 targetVelocity, float speed, out Vector3 intersection)
	{
		float time;
		Vector3 delta = targetPosition - origin;
		bool found = InterceptTime(speed, targetVelocity.sqrMagnitude, Vector3.Dot(delta, targetVelocity), delta.sqrMagnitude, out time);
		intersection = found ? targetPosition + targetVelocity * time : targetPosition;
		return found;
	}

	// Solves |delta + v t| = speed t for the smallest positive t.
	private static bool InterceptTime(float speed, float vv, float dv, float dd, out float time)
	{
		time = 0f;
		float a = vv - speed * speed;
		float b = 2f * dv;
		float c = dd;
		if (Mathf.Abs(a) < 0.0001f)
		{
			if (Mathf.Abs(b) < 0.0001f)
			{
				return false;
			}
			time = -c / b;
			return time > 0f;
		}
		float disc = b * b - 4f * a * c;
		if (disc < 0f)
		{
			return false;
		}
		float sq = Mathf.Sqrt(disc);
		float t1 = (-b - sq) / (2f * a);
		float t2 = (-b + sq) / (2f * a);
		if (t1 > t2)
		{
			float tmp = t1;
			t1 = t2;
			t2 = tmp;
		}
		time = t1 > 0f ? t1 : t2;
		return time > 0f;
	}

	public static float RandomSign()
	{
		return Random.value < 0.5f ? -1f : 1f;
	}

	/// <summary>
	/// The integers from min (inclusive) to max (exclusive) in a random order.
	/// </summary>
	public static int[] RandomArrayInRange(int min, int max)
	{
		int count = Mathf.Max(0, max - min);
		int[] result = new int[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = min + i;
		}
		for (int i = count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int tmp = result[i];
			result[i] = result[j];
			result[j] = tmp;
		}
		return result;
	}

	public static float GetMaxComponent(Vector3 v)
	{
		return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
	}

	public static Bounds NewBounds(Vector3 center, Vector3 size)
	{
		return new Bounds(center, size);
	}

	/// <summary>
	/// A random point inside the unit sphere with a non-negative y.
	/// </summary>
	public static Vector3 InsideUnitHemisphere()
	{
		Vector3 v = Random.insideUnitSphere;
		v.y = Mathf.Abs(v.y);
		return v;
	}
}
