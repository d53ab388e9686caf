/*
 * Spins one spike log, and optionally a second one, about the parent's up axis. The angle is
 * recomputed each frame from race time, so nothing builds up between frames and the logs freeze
 * whenever race time stops.
 */
using UnityEngine;
using System;

public class ItemSpikeLog : ItemActivable
{
	[DataSerializable]
	bool randomizeStart = false;
	[DataSerializable]
	float rotationSpeed = 180f;
	
	public Transform spikeLog;
	public Transform spikeLog2;
	
	float angleOffset = 0f;
	
	Quaternion startingRotation;

	public override void Awake()
	{
		base.Awake();
		startingRotation = spikeLog.localRotation;
	}
	
	protected override void OnInit()
	{
		base.OnInit();
		angleOffset = 0f;
		// With randomizeStart, up to one second's worth of rotation is added. For example, at
		// 180°/s with a random value of 0.5 the offset is 90°.
		if(randomizeStart)
		{
			angleOffset += UnityEngine.Random.value * rotationSpeed;
		}
		UpdateTrapRotation();
	}
	
	protected override void OnItemActivableUpdate ()
	{
	  	if(PauseManager.Pause)
		{
			return;
		}
		UpdateTrapRotation();
	}
	
	void UpdateTrapRotation()
	{
		float rotAngle = angleOffset + (GameLogic.RaceTime * rotationSpeed);
		
		// Left-multiplying applies the spin in parent space on top of the authored pose.
		spikeLog.localRotation = Quaternion.AngleAxis(rotAngle, Vector3.up) * startingRotation;
		
		if (spikeLog2)
		{
			// The second log stays half a turn out of phase with the first.
			spikeLog2.localRotation = Quaternion.AngleAxis(rotAngle + 180f, Vector3.up) * startingRotation;
		}
	}

	public override void LoadDefaultParameters()
	{
		rotationSpeed = 180f;
		randomizeStart = false;
	}

	public override void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("rotationSpeed", ref rotationSpeed);
		dataSerializer.Serialize("randomizeStart", ref randomizeStart);
	}

	protected override void OnRandomizeAttributes(RandomGenerator rnd)
	{
		rotationSpeed = rnd.Range(120f, 240f);
	}
}
