/*
 * Slides a spinning saw back and forth along its local x axis as a function of race time,
 * reversing its spin with its direction of travel. It keeps a loop sound going while the player is
 * near. The position is recomputed from GameLogic.RaceTime each frame, while the spin accumulates
 * frame by frame.
 */
using UnityEngine;

public class ItemTrapSaw : Item {
	public float sawMaxDistance = 13;
	
	public Transform saw;
	[DataSerializable]
	private float sawSpeed;
	[DataSerializable]
	private float sawRotationSpeed;
	
	private Vector3 startingPosition;
	
	private float sawRotationDirection;
	private float lastPosition;
	
	private SoundChannel fxLoop;
	
	public override void Awake() {
		base.Awake();
		startingPosition = saw.localPosition;
	}	
	
	protected override void OnReset() {
		saw.localPosition = startingPosition;
		
		if (fxLoop != null) {
			fxLoop.Stop();
			fxLoop = null;
		}
	}	
	
	protected override void OnInit() {
        base.OnInit();
		UpdateSawPosition();
	}
		
	public void Update() {
		if (PauseManager.Pause) {
			return;
		}
		UpdateSawPosition();
		saw.localRotation = Quaternion.AngleAxis(Time.deltaTime * sawRotationSpeed * sawRotationDirection, Vector3.forward) * saw.localRotation;
		
		
		this.PlayFxLoopIfPlayerClose(SndIdInGame.SND_SAW_LOOP, saw, 100);
	}
	
	void UpdateSawPosition() {
		if (sawMaxDistance > 0 && sawSpeed > 0) {
			// loopLen is the time for one sweep from end to end; with the defaults 13 and 30 it is
			// 26 / 30 * 1.75 ≈ 1.52 s. PingPong together with SmoothStep makes the saw ease out
			// and in at each end.
			float loopLen = sawMaxDistance * 2/ sawSpeed * 1.75f;
			float t = Mathf.PingPong(GameLogic.RaceTime, loopLen) / loopLen;
			float pos = Mathf.SmoothStep(-sawMaxDistance, sawMaxDistance, t);
			saw.localPosition = startingPosition + new Vector3(pos, 0, 0);
			if (pos < lastPosition) {
				sawRotationDirection = 1;
			} else {
				sawRotationDirection = -1;
			}
			lastPosition = pos;
		} else {
			saw.localPosition = startingPosition;
			sawRotationDirection = 1;
		}
	}
	
	public override void LoadDefaultParameters() {
		sawSpeed = 30;
		sawRotationSpeed = 360 * 2;
	}
	
	public override void Serialize(DataSerializer dataSerializer) {
        base.Serialize(dataSerializer);
        dataSerializer.Serialize("sawSpeed", ref sawSpeed);
        dataSerializer.Serialize("sawRotationSpeed", ref sawRotationSpeed);
	}
	
	protected override void OnRandomizeAttributes(RandomGenerator rnd) {
		sawSpeed = rnd.Range(20f, 40f);
	}
}
