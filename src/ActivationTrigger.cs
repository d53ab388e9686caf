/*
 * When a Player-tagged object enters, and a random roll is at or under the set probability, this
 * starts the deactivation timeout and switches to the slow-motion player camera. Nothing fires
 * until SetCameraLookingPlayer supplies the camera.
 */
using UnityEngine;

public class ActivationTrigger : MonoBehaviour {
	
	private CameraLookingPlayer camLookingPlayer;
	private float probability;
	private DeactivationTrigger deactivationTrigger;
	private float timeScale = 0.5f;
	
	public void SetCameraLookingPlayer(CameraLookingPlayer clp,float prob,float ts,DeactivationTrigger da) {
		camLookingPlayer = clp;
		probability = prob;
		timeScale = ts;
		deactivationTrigger = da;
	}
	
	private void OnTriggerEnter(Collider col) {
		if( camLookingPlayer != null && string.Compare(col.transform.tag,"Player")==0 && Random.Range(0f,1f)<=probability) {
			deactivationTrigger.Enable();
			camLookingPlayer.Activate(timeScale);
		}
	}	
}
