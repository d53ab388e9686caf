// Stand-in for the Unity engine's joints: Joint, HingeJoint, FixedJoint, SpringJoint, CharacterJoint
// and their settings structs. They keep their settings; the stand-in simulation does not enforce them.
namespace UnityEngine
{
	public struct SoftJointLimit
	{
		float m_Limit, m_Bounciness, m_Spring, m_Damper;
		public float limit { get { return m_Limit; } set { m_Limit = value; } }
		public float bounciness { get { return m_Bounciness; } set { m_Bounciness = value; } }
		public float spring { get { return m_Spring; } set { m_Spring = value; } }
		public float damper { get { return m_Damper; } set { m_Damper = value; } }
		// the Unity 4 spelling
		public float bouncyness { get { return m_Bounciness; } set { m_Bounciness = value; } }
	}

	public struct JointMotor
	{
		float m_TargetVelocity, m_Force; bool m_FreeSpin;
		public float targetVelocity { get { return m_TargetVelocity; } set { m_TargetVelocity = value; } }
		public float force { get { return m_Force; } set { m_Force = value; } }
		public bool freeSpin { get { return m_FreeSpin; } set { m_FreeSpin = value; } }
	}

	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	public struct JointLimits
	{
		float m_Min, m_Max, m_MinBounce, m_MaxBounce;
		public float min { get { return m_Min; } set { m_Min = value; } }
		public float max { get { return m_Max; } set { m_Max = value; } }
		public float minBounce { get { return m_MinBounce; } set { m_MinBounce = value; } }
		public float maxBounce { get { return m_MaxBounce; } set { m_MaxBounce = value; } }
	}

	public class Joint : Component
	{
		Rigidbody m_ConnectedBody;
		Vector3 m_Anchor;
		Vector3 m_Axis = new Vector3(1f, 0f, 0f);
		Vector3 m_ConnectedAnchor;
		bool m_AutoConfigure = true;
		float m_BreakForce = float.PositiveInfinity;
		float m_BreakTorque = float.PositiveInfinity;
		bool m_EnableCollision;

		public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
		public Vector3 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public Vector3 axis { get { return m_Axis; } set { m_Axis = value; } }
		public Vector3 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
		public bool autoConfigureConnectedAnchor { get { return m_AutoConfigure; } set { m_AutoConfigure = value; } }
		public float breakForce { get { return m_BreakForce; } set { m_BreakForce = value; } }
		public float breakTorque { get { return m_BreakTorque; } set { m_BreakTorque = value; } }
		public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
	}

	public class FixedJoint : Joint { }

	public class HingeJoint : Joint
	{
		JointMotor m_Motor;
		JointLimits m_Limits;
		JointSpring m_Spring;
		bool m_UseMotor, m_UseLimits, m_UseSpring;

		public JointMotor motor { get { return m_Motor; } set { m_Motor = value; } }
		public JointLimits limits { get { return m_Limits; } set { m_Limits = value; } }
		public JointSpring spring { get { return m_Spring; } set { m_Spring = value; } }
		public bool useMotor { get { return m_UseMotor; } set { m_UseMotor = value; } }
		public bool useLimits { get { return m_UseLimits; } set { m_UseLimits = value; } }
		public bool useSpring { get { return m_UseSpring; } set { m_UseSpring = value; } }
		/// <summary>
		/// Both getters always give 0 in this stub, while Unity's HingeJoint reports the hinge's
		/// current angular velocity (degrees per second) and its current angle (degrees).
		/// </summary>
		public float velocity { get { return 0f; } }
		public float angle { get { return 0f; } }
	}

	public class SpringJoint : Joint
	{
		float m_Spring = 2f, m_Damper = 0.2f, m_MinDistance, m_MaxDistance;
		public float spring { get { return m_Spring; } set { m_Spring = value; } }
		public float damper { get { return m_Damper; } set { m_Damper = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
	}

	public class CharacterJoint : Joint
	{
		Vector3 m_SwingAxis = new Vector3(0f, 1f, 0f);
		SoftJointLimit m_LowTwist = new SoftJointLimit { limit = -20f };
		SoftJointLimit m_HighTwist = new SoftJointLimit { limit = 70f };
		SoftJointLimit m_Swing1 = new SoftJointLimit { limit = 40f };
		SoftJointLimit m_Swing2 = new SoftJointLimit { limit = 40f };

		public Vector3 swingAxis { get { return m_SwingAxis; } set { m_SwingAxis = value; } }
		public SoftJointLimit lowTwistLimit { get { return m_LowTwist; } set { m_LowTwist = value; } }
		public SoftJointLimit highTwistLimit { get { return m_HighTwist; } set { m_HighTwist = value; } }
		public SoftJointLimit swing1Limit { get { return m_Swing1; } set { m_Swing1 = value; } }
		public SoftJointLimit swing2Limit { get { return m_Swing2; } set { m_Swing2 = value; } }
	}
}
