/*
 * Spins a grinder about its local right axis at a fixed number of degrees per second while the
 * item is active. A looping sound plays when the player is near. The saved parameters use the keys
 * "sawSpeed" and "sawRotationSpeed".
 */
using UnityEngine;

public class ItemTrapGrinder : ItemActivable
{
	[DataSerializable]
	float grinderSpeed = 30f;
	[DataSerializable]
	float grinderRotationSpeed = 720f;

	public Transform grinder;
	
	public float grinderMaxDistance = 13f;
	
	float speed;

	public override void Awake()
	{
		base.Awake();
	}

	protected override void OnInit()
	{
		base.OnInit();
		// Only the sign of speed is read, and it sets the spin direction.
		speed = grinderSpeed;
	}
	
	protected override void OnItemActivableUpdate()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		// Each frame adds deltaTime × grinderRotationSpeed degrees. At 720°/s that is about 12°
		// per frame at 60 fps.
		grinder.localRotation = Quaternion.AngleAxis(Time.deltaTime * grinderRotationSpeed * -Mathf.Sign(speed), Vector3.right) * grinder.localRotation;
		
		this.PlayFxLoopIfPlayerClose<SndIdInGame>(SndIdInGame.SND_GRINDER_LOOP, 100);
	}

	public override void LoadDefaultParameters()
	{
		grinderSpeed = 30f;
		grinderRotationSpeed = 720f;
	}

	public override void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("sawSpeed", ref grinderSpeed);
		dataSerializer.Serialize("sawRotationSpeed", ref grinderRotationSpeed);
	}

	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
	}
}
