/*
 * Swaps rendering from the main camera to this object's camera, which faces the player each frame
 * while active. Activate slows time and the physics step; Deactivate restores both and the main
 * camera.
 */
using UnityEngine;

/**
 * Triggered by collision
 */
public class CameraLookingPlayer : MonoBehaviour {
	
	private Transform playerTransform;
	private bool activated = false;
	private Camera mainCamera;
	
	void Start () {
		playerTransform = CharHelper.GetPlayerTransform();
		camera.enabled = false;
		mainCamera = Camera.mainCamera;
	}

	void Update () {
		if(activated && playerTransform) {
			camera.transform.LookAt(playerTransform.position);
		}
	}
	
	public void Activate(float ts) {
		Time.timeScale = ts;
		// Dividing by 50 keeps 50 physics steps per game second; for example, ts 0.5 gives a 0.01
		// step.
		Time.fixedDeltaTime = ts / 50f;
		mainCamera.enabled = false;
		camera.enabled = true;
		activated = true;
	}
	
	public void Deactivate() {
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;// default
		mainCamera.enabled = true;
		camera.enabled = false;
		activated = false;
	}
}
