/*
 * Makes the menu camera drift around the pose captured in Start. Every 27 frames it picks a new
 * random unit direction, and SmoothDamp eases position and rotation toward it. The field of view
 * narrows to 56 while MainMenuGrimmy reports readyToStrike, and returns to 60 otherwise.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour
{
	Vector3 posVel = Vector3.zero;
	Vector3 rotVel = Vector3.zero;

	Vector3 nextRandom = Vector3.zero;
	public float noiseMagnitude = 2f;
	
	Vector3 rotNoise = Vector3.zero;
	Vector3 posDisplacement = Vector3.zero;

	Vector3 originalPosition = Vector3.zero;
	Vector3 originalRotation = Vector3.zero;

	float fovVelocity;

	int frameCounter = 0;
	
	// Use this for initialization
	public void Start ()
	{
		originalPosition = transform.position;
		originalRotation = transform.rotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (camera)
		{
			// Counts from 0 to 26 and wraps, so a new direction is picked once every 27 frames.
			frameCounter = frameCounter > 25 ? 0 : frameCounter + 1;
			
			if (frameCounter == 0)
			{
				nextRandom = Random.onUnitSphere;
			}
			
			bool grimmyIsClose = MonoBehaviorSingleton<MainMenuGrimmy>.Instance.readyToStrike;
	        camera.fov = MathUtils.SmoothDamp(camera.fov, grimmyIsClose ? 56f : 60f, ref fovVelocity, 0.05f);
	
			// With noiseMagnitude 2, position aims up to 0.5 units from the original and rotation
			// up to 2 degrees per axis.
			Vector3 rnd = nextRandom * noiseMagnitude;
			posDisplacement = Vector3.SmoothDamp(posDisplacement, rnd * 0.25f, ref posVel, 0.5f);
			transform.position = originalPosition + posDisplacement;
			
			rotNoise = Vector3.SmoothDamp(rotNoise, rnd * 1f, ref rotVel, 0.5f);
			transform.rotation = Quaternion.Euler(originalRotation + rotNoise);
		}
	}
}
