/*
 * Ends the slow-motion camera view when the player enters this trigger or when a timeout started
 * by Enable runs out. Every frame it snaps back to its Start position and rotation, undoing any
 * movement. The timeout counts scaled frame time, so under time scale 0.5 a 2-second timeout takes
 * 4 real seconds.
 */
using UnityEngine;

/**
 * The deactivation object can't move, but can rotate.
 * The camera must just look at the object look it moves.
 */
public class DeactivationTrigger : MonoBehaviour {
	
	private CameraLookingPlayer camLookingPlayer;
	private Vector3 originalPos;
	private Quaternion originalRot;
	private float timeout;
	private float accumTime;
	private bool checkTimeout;
	
	// Use this for initialization
	void Start () {
		originalPos = gameObject.transform.position;
		originalRot = gameObject.transform.rotation;
		checkTimeout = false;
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position = originalPos;
		gameObject.transform.rotation = originalRot;
		if(checkTimeout){
			accumTime += Time.deltaTime;
			if(accumTime >= timeout) {
				Debug.Log("Deactivated by timeout");
				checkTimeout = false;
				camLookingPlayer.Deactivate();
			}
		}
	}
	
	public void SetCameraLookingPlayer(CameraLookingPlayer clp,float timeout) {
		this.timeout = timeout;
		camLookingPlayer = clp;
	}
	
	private void OnTriggerEnter(Collider col) {
		if( camLookingPlayer!= null && string.Compare(col.transform.tag,"Player")==0) {
			// Clearing the flag stops the timeout from calling Deactivate a second time.
			checkTimeout = false;
			camLookingPlayer.Deactivate();
		}
	}
	
	public void Enable() {
		accumTime = 0f;
		checkTimeout = true;
	}
}
