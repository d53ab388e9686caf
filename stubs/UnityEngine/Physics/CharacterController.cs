// Stand-in for the Unity engine's CharacterController: an upright capsule moved by Move/SimpleMove,
// which sweeps against the non-trigger colliders of other objects, slides along what it meets and
// reports the sides it touched (and OnControllerColliderHit) as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
		CollidedSides = 1,
		CollidedAbove = 2,
		CollidedBelow = 4
	}

	/// <summary>What OnControllerColliderHit receives.</summary>
	public class ControllerColliderHit
	{
		internal CharacterController m_Controller;
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Vector3 m_MoveDirection;
		internal float m_MoveLength;

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
		public float moveLength { get { return m_MoveLength; } }
	}

	public class CharacterController : Collider
	{
		float m_Radius = 0.5f;
		float m_Height = 2f;
		Vector3 m_Center;
		float m_SlopeLimit = 45f;
		float m_StepOffset = 0.3f;
		float m_SkinWidth = 0.08f;
		float m_MinMoveDistance;
		bool m_DetectCollisions = true;
		bool m_IsGrounded;
		Vector3 m_Velocity;
		CollisionFlags m_CollisionFlags;
		float m_FallSpeed; // SimpleMove's gravity

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float slopeLimit { get { return m_SlopeLimit; } set { m_SlopeLimit = value; } }
		public float stepOffset { get { return m_StepOffset; } set { m_StepOffset = value; } }
		public float skinWidth { get { return m_SkinWidth; } set { m_SkinWidth = value; } }
		public float minMoveDistance { get { return m_MinMoveDistance; } set { m_MinMoveDistance = value; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
		public bool isGrounded { get { return m_IsGrounded; } }
		public Vector3 velocity { get { return m_Velocity; } }
		public CollisionFlags collisionFlags { get { return m_CollisionFlags; } }

		internal override Shape WorldShape()
		{
			if (transform == null) return base.WorldShape();
			return Geo.CapsuleOf(transform, m_Center, m_Radius, m_Height, 1);
		}

		/// <summary>Moves by motion (world space, this frame), stopping at and sliding along colliders.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!Physics.Eligible(this)) return CollisionFlags.None;
			Transform tr = transform;
			D3 start = D3.From(tr.position);
			D3 remaining = D3.From(motion);
			if (remaining.Length < m_MinMoveDistance) remaining = D3.Zero;
			D3 offset = D3.Zero;
			CollisionFlags flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();

			Shape full = WorldShape();
			double skin = Math.Max(0, m_SkinWidth);
			// the core capsule sweeps; the skin around it may touch what it rests on without sticking
			double core = full.radius - skin;
			if (core <= full.radius * 0.25) core = full.radius * 0.5;
			double gap = full.radius - core;

			for (int iter = 0; iter < 4 && remaining.SqrLength > 1e-14; iter++)
			{
				double dist = remaining.Length;
				D3 dir = remaining / dist;
				Shape mover = Shape.Capsule(full.a + offset, full.b + offset, core);
				// stop where the core keeps the skin's width from the surface, measured along its normal
				if (!Physics.SweepController(this, mover, dir, dist + gap * 4, out Collider hitCollider, out double t, out D3 n, out D3 p))
				{
					offset = offset + remaining;
					remaining = D3.Zero;
					break;
				}
				double cos = Math.Max(-D3.Dot(dir, n), 0.25);
				double allowed = t - gap / cos;
				if (allowed >= dist)
				{
					offset = offset + remaining;
					remaining = D3.Zero;
					break;
				}
				double move = Math.Max(0, allowed);
				offset = offset + dir * move;
				remaining = remaining - dir * move;
				if (n.y > 0.5) flags |= CollisionFlags.Below;
				else if (n.y < -0.5) flags |= CollisionFlags.Above;
				else flags |= CollisionFlags.Sides;
				hits.Add(new ControllerColliderHit
				{
					m_Controller = this, m_Collider = hitCollider, m_Point = p.ToVector3(), m_Normal = n.ToVector3(),
					m_MoveDirection = dir.ToVector3(), m_MoveLength = (float)move
				});
				// slide: drop the part of what is left that goes into the surface
				double into = D3.Dot(remaining, n);
				if (into < 0) remaining = remaining - n * into;
			}

			if (offset.SqrLength > 0) tr.position = (start + offset).ToVector3();
			float dt = Time.deltaTime;
			m_Velocity = dt > 0 ? (offset / dt).ToVector3() : Vector3.zero;
			m_CollisionFlags = flags;
			m_IsGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit h in hits)
				if (!isDestroyed && h.m_Collider != null) Engine.Message(gameObject, "OnControllerColliderHit", h);
			return flags;
		}

		/// <summary>Moves at speed (per second, y ignored) with gravity; true when grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (m_IsGrounded) m_FallSpeed = 0f;
			m_FallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, m_FallSpeed * dt, speed.z * dt));
			if (m_IsGrounded) m_FallSpeed = 0f;
			return m_IsGrounded;
		}
	}
}
