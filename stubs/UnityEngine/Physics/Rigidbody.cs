// Stand-in for the Unity engine's Rigidbody: mass, velocities, forces and torques, integrated each
// physics step by simple Euler (gravity, forces, drag, constraints); no collision response.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		float m_Mass = 1f;
		float m_Drag;
		float m_AngularDrag = 0.05f;
		bool m_UseGravity = true;
		bool m_IsKinematic;
		RigidbodyConstraints m_Constraints;
		CollisionDetectionMode m_CollisionDetection;
		RigidbodyInterpolation m_Interpolation;
		bool m_DetectCollisions = true;
		Vector3 m_CenterOfMass;
		Vector3 m_InertiaTensor;
		bool m_InertiaSet;
		Quaternion m_InertiaTensorRotation = Quaternion.identity;
		float m_SleepThreshold = 0.005f;
		float m_SleepVelocity = 0.14f;
		float m_SleepAngularVelocity = 0.14f;
		float m_MaxAngularVelocity = 7f;
		int m_SolverIterations = 6;
		bool m_UseConeFriction;
		bool m_Sleeping;

		// what the next step adds: per-second accelerations and instant velocity changes
		D3 m_LinearAccel, m_LinearDelta, m_AngularAccel, m_AngularDelta;

		public Rigidbody() { Physics.TrackBody(this); }

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool freezeRotation
		{
			get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) m_Constraints |= RigidbodyConstraints.FreezeRotation;
				else m_Constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_CollisionDetection; } set { m_CollisionDetection = value; } }
		public RigidbodyInterpolation interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
		public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }
		public Vector3 inertiaTensor { get { return Inertia().ToVector3(); } set { m_InertiaTensor = value; m_InertiaSet = true; } }
		public Quaternion inertiaTensorRotation { get { return m_InertiaTensorRotation; } set { m_InertiaTensorRotation = value; } }
		/// <summary>
		/// The three sleep settings are only stored. The stub never puts a body to sleep on its
		/// own, since m_Sleeping turns true only through Sleep(), while Unity's physics sleeps
		/// bodies whose motion stays below these thresholds.
		/// </summary>
		public float sleepThreshold { get { return m_SleepThreshold; } set { m_SleepThreshold = value; } }
		public float sleepVelocity { get { return m_SleepVelocity; } set { m_SleepVelocity = value; } }
		public float sleepAngularVelocity { get { return m_SleepAngularVelocity; } set { m_SleepAngularVelocity = value; } }
		public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }
		public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; }
		public int solverIterationCount { get { return m_SolverIterations; } set { m_SolverIterations = value; } }
		public bool useConeFriction { get { return m_UseConeFriction; } set { m_UseConeFriction = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// ---- forces ----
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			D3 f = D3.From(force);
			switch (mode)
			{
				case ForceMode.Force: m_LinearAccel = m_LinearAccel + f / m_Mass; break;
				case ForceMode.Acceleration: m_LinearAccel = m_LinearAccel + f; break;
				case ForceMode.Impulse: m_LinearDelta = m_LinearDelta + f / m_Mass; break;
				case ForceMode.VelocityChange: m_LinearDelta = m_LinearDelta + f; break;
			}
			m_Sleeping = false;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (m_IsKinematic) return;
			D3 t = D3.From(torque);
			D3 I = Inertia();
			// Each world-axis torque component is divided by the inertia value for that same axis,
			// ignoring the body's rotation and inertiaTensorRotation. Unity turns the torque
			// through the rotated inertia tensor, so the results match only when both rotations
			// are identity.
			D3 perI = new D3(I.x > 0 ? t.x / I.x : 0, I.y > 0 ? t.y / I.y : 0, I.z > 0 ? t.z / I.z : 0);
			switch (mode)
			{
				case ForceMode.Force: m_AngularAccel = m_AngularAccel + perI; break;
				case ForceMode.Acceleration: m_AngularAccel = m_AngularAccel + t; break;
				case ForceMode.Impulse: m_AngularDelta = m_AngularDelta + perI; break;
				case ForceMode.VelocityChange: m_AngularDelta = m_AngularDelta + t; break;
			}
			m_Sleeping = false;
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode) { AddRelativeTorque(new Vector3(x, y, z), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			D3 arm = D3.From(position) - D3.From(worldCenterOfMass);
			AddTorque(D3.Cross(arm, D3.From(force)).ToVector3(), mode);
		}

		/// <summary>A force away from the explosion centre, falling off linearly to nothing at the
		/// radius; upwardsModifier moves the centre down by that much, lifting the push.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			D3 com = D3.From(worldCenterOfMass);
			D3 centre = D3.From(explosionPosition) - new D3(0, upwardsModifier, 0);
			D3 dir = com - centre;
			double dist = dir.Length;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			double scale = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			D3 n = dist > 1e-9 ? dir / dist : new D3(0, 1, 0);
			AddForce((n * (explosionForce * scale)).ToVector3(), mode);
		}

		/// <summary>
		/// These move the transform at once. In Unity, MovePosition and MoveRotation apply the move
		/// during the next physics step instead.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; ClearPending(); }
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			D3 r = D3.From(worldPoint) - D3.From(worldCenterOfMass);
			return (D3.From(m_Velocity) + D3.Cross(D3.From(m_AngularVelocity), r)).ToVector3();
		}
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		/// <summary>Sets the mass from a density and the volume of the body's colliders.</summary>
		public void SetDensity(float density)
		{
			double volume = 0;
			foreach (Collider c in Colliders()) volume += c.Volume();
			if (volume > 0) mass = (float)(density * volume);
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			bool any = false;
			D3 min = D3.Zero, max = D3.Zero;
			foreach (Collider c in Colliders())
			{
				Shape s = c.WorldShape();
				if (s.kind == ShapeKind.None) continue;
				min = any ? D3.Min(min, s.min) : s.min;
				max = any ? D3.Max(max, s.max) : s.max;
				any = true;
			}
			if (!any) return position;
			return new Vector3((float)Math.Min(Math.Max(position.x, min.x), max.x), (float)Math.Min(Math.Max(position.y, min.y), max.y), (float)Math.Min(Math.Max(position.z, min.z), max.z));
		}

		/// <summary>Sweeps the body's colliders along direction and reports the first non-trigger
		/// collider of another body they would hit (boxes swept as capsules along their long axis).</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo) { return SweepTest(direction, out hitInfo, float.PositiveInfinity); }
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			RaycastHit[] hits = Physics.SweepBody(this, direction, distance, false);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		public RaycastHit[] SweepTestAll(Vector3 direction) { return SweepTestAll(direction, float.PositiveInfinity); }
		public RaycastHit[] SweepTestAll(Vector3 direction, float distance) { return Physics.SweepBody(this, direction, distance, true); }

		// ---- the stand-in's internals ----
		/// <summary>The enabled colliders whose attached rigidbody is this one.</summary>
		internal System.Collections.Generic.List<Collider> Colliders()
		{
			var list = new System.Collections.Generic.List<Collider>();
			if (gameObject == null) return list;
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
				if (ReferenceEquals(c.attachedRigidbody, this) && c.enabled) list.Add(c);
			return list;
		}

		/// <summary>
		/// Unless set, the inertia comes from a solid box spanning the world-space bounds of the
		/// colliders, or a 1 by 1 by 1 box when there are none, whereas Unity derives it from each
		/// collider's actual shape. For mass 12 and bounds 1 by 2 by 3, k is 1 and the result is
		/// (13, 10, 5).
		/// </summary>
		D3 Inertia()
		{
			if (m_InertiaSet) return D3.From(m_InertiaTensor);
			// a solid box the size of the colliders' bounds
			bool any = false;
			D3 min = D3.Zero, max = D3.Zero;
			if (gameObject != null && !gameObject.isAsset)
				foreach (Collider c in Colliders())
				{
					Shape s = c.WorldShape();
					if (s.kind == ShapeKind.None) continue;
					min = any ? D3.Min(min, s.min) : s.min;
					max = any ? D3.Max(max, s.max) : s.max;
					any = true;
				}
			D3 e = any ? max - min : new D3(1, 1, 1);
			double k = m_Mass / 12.0;
			D3 I = new D3(k * (e.y * e.y + e.z * e.z), k * (e.x * e.x + e.z * e.z), k * (e.x * e.x + e.y * e.y));
			if (I.x <= 0 && I.y <= 0 && I.z <= 0) I = new D3(m_Mass / 6.0, m_Mass / 6.0, m_Mass / 6.0);
			return I;
		}

		void ClearPending() { m_LinearAccel = m_LinearDelta = m_AngularAccel = m_AngularDelta = D3.Zero; }

		/// <summary>One physics step: velocities from gravity, forces and drag, then the move.</summary>
		internal void Integrate(float dt, Vector3 gravity)
		{
			if (m_IsKinematic) { ClearPending(); return; }
			bool pending = m_LinearAccel.SqrLength > 0 || m_LinearDelta.SqrLength > 0 || m_AngularAccel.SqrLength > 0 || m_AngularDelta.SqrLength > 0;
			if (m_Sleeping && !pending) return;
			m_Sleeping = false;

			D3 v = D3.From(m_Velocity), w = D3.From(m_AngularVelocity);
			if (m_UseGravity) v = v + D3.From(gravity) * dt;
			v = v + m_LinearAccel * dt + m_LinearDelta;
			w = w + m_AngularAccel * dt + m_AngularDelta;
			ClearPending();

			v = v * Math.Max(0.0, 1.0 - m_Drag * dt);
			w = w * Math.Max(0.0, 1.0 - m_AngularDrag * dt);
			double wl = w.Length;
			if (m_MaxAngularVelocity >= 0 && wl > m_MaxAngularVelocity) { w = w * (m_MaxAngularVelocity / wl); wl = m_MaxAngularVelocity; }

			RigidbodyConstraints c = m_Constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;

			m_Velocity = v.ToVector3();
			m_AngularVelocity = w.ToVector3();

			Transform tr = transform;
			if (v.SqrLength > 0) tr.position = (D3.From(tr.position) + v * dt).ToVector3();
			wl = w.Length;
			if (wl > 1e-12)
			{
				double half = wl * dt * 0.5, s = Math.Sin(half) / wl;
				double dx = w.x * s, dy = w.y * s, dz = w.z * s, dw = Math.Cos(half);
				Quaternion q = tr.rotation;
				// dq * q
				double nx = dw * q.x + dx * q.w + dy * q.z - dz * q.y;
				double ny = dw * q.y - dx * q.z + dy * q.w + dz * q.x;
				double nz = dw * q.z + dx * q.y - dy * q.x + dz * q.w;
				double nw = dw * q.w - dx * q.x - dy * q.y - dz * q.z;
				double n = Math.Sqrt(nx * nx + ny * ny + nz * nz + nw * nw);
				if (n > 0) tr.rotation = new Quaternion((float)(nx / n), (float)(ny / n), (float)(nz / n), (float)(nw / n));
			}
		}
	}
}
