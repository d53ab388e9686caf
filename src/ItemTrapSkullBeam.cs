/*
 * Fires spinning skull lasers when its activatable base activates it. Each laser grows from zero
 * length toward a shared target and spins, and the item calls OnReset after laserDuration seconds.
 * The lasers are hidden by zero scale in Awake and on reset.
 */
using UnityEngine;

public class ItemTrapSkullBeam : ItemActivable {
	public float laserSpeed = 100;
	public float maxLaserLen = 200;
	public float laserRotationSpeed = 360;
	
	// how long after activation the laser will automatically disappear
	public float laserDuration = 3;
	
	public Transform[] lasers;
	
	private float t;
	
	private float laserLen;
	private float targetLaserLen;
	
	public const float MAX_LOOP_SOUND_DISTANCE = 200;
	
	public override void Awake() {
		base.Awake();
		
		for (int i = 0; i < lasers.Length; ++i) {
			lasers[i].localScale = Vector3.zero;
		}
	}
	
	protected override void OnItemActivableReset ()
	{
		t = 0;
		laserLen = 0;
		for (int i = 0; i < lasers.Length; ++i) {
			lasers[i].localScale = Vector3.zero;
		}
	}

	protected override void OnItemActivated() {
		t = 0;
		targetLaserLen = maxLaserLen;
		// check collisions to shorten laser if it's against a wall
		for (int i = 0; i < lasers.Length; ++i) {
			RaycastHit hit;
			// Each raycast uses the length already shortened by earlier lasers, so all lasers
			// share the nearest hit on layers 11 or 13.
			if (Physics.Raycast(lasers[i].position, -lasers[i].up, out hit, targetLaserLen, (1 << 11) | (1 << 13))) {
				targetLaserLen = Mathf.Min(targetLaserLen, hit.distance);
			}
		}
		
	}
	
	protected override void OnItemActivableUpdate() {
		if (PauseManager.Pause) {
			return;
		}	
		if (itemActive) {
			t += Time.deltaTime;
			// At the default speed of 100, a 200-unit target takes 2 s to reach, which leaves 1 s
			// at full length before the default 3-second timeout.
			laserLen = Mathf.MoveTowards(laserLen, targetLaserLen, Time.deltaTime * laserSpeed);
			Vector3 scale = new Vector3(0.5f, laserLen, 0.5f);
			for (int i = 0; i < lasers.Length; ++i) {
				lasers[i].localScale = scale;
				lasers[i].localRotation = Quaternion.AngleAxis(laserRotationSpeed * Time.deltaTime, Vector3.forward) * lasers[i].localRotation;
			}
			
			
			this.PlayFxLoopIfPlayerClose(SndIdInGame.SND_LASER_SKULL_LOOP, lasers[0], 100);
			if (t > laserDuration) {
				OnReset();
			}
		} else {
			// This runs on every inactive frame, so the loop sound ends once the item has been
			// reset.
			StopFxLoop();
		}
	}
	
	public override void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		for (int i = 0; i < lasers.Length; ++i) {
			Gizmos.DrawLine(lasers[i].position, lasers[i].position - lasers[i].up * maxLaserLen);
		}
	}
	
	public override void OnDrawGizmos() {
		//nothing to draw in the editor
	}
}
