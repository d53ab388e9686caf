/*
 * A free-orbiting cinematic camera that follows the player avatar, or the transform to follow once
 * the avatar is dead. Each Update handles keys that toggle the camera and a slow-motion mode,
 * eases the time scale and its own delta time, and turns mouse drag into the orbit angles theta
 * and phi. It also zooms the field of view with the scroll wheel, places the camera around the
 * target with some random noise, and looks at the target. The noise direction is resampled every
 * 12 frames and eased in, so the shake drifts rather than jitters.
 */
using System;
using UnityEngine;

public class EditorCinematicCamera : MonoBehaviour
{
	
	/// <summary>
	/// Used as the step for the time-scale easing and as the starting value of localDeltaTime.
	/// </summary>
	public static float FIXED_DELTA_TIME = 1f/60f;
	
	// Config
	public bool followTarget = true;
	
	public float orbitSensibility = 1.25f;
	
	public float zoomSensibility = 5f;
	
	public float noiseMagnitude = 2f;
	
	public float orbitDistance = 20f;
	
	public float timeWarpVelocity = 0.05f;
	

	// Movement State
	private Vector3 posVel = Vector3.zero;
	
	private Vector3 rotVel = Vector3.zero;
	
	private Vector3 nextRandom = Vector3.zero;
	private Vector3 rotNoise = Vector3.zero;
	
	/// <summary>
	/// Horizontal orbit angle in radians; PI puts the camera behind the target, since cos(PI) is -1
	/// along its forward axis.
	/// </summary>
	private float theta = Mathf.PI;
	
	/// <summary>
	/// Elevation angle in radians, clamped each frame to between PI/32 and PI/2.
	/// </summary>
	private float phi = 0;
	
	private Vector3 posDisplacement = Vector3.zero;
	
	private float fovVelocity;
	
	private float timeVel;
	
	/// <summary>
	/// Step for mouse input and position smoothing; it eases toward 0.05 in slow motion and back to
	/// FIXED_DELTA_TIME otherwise.
	/// </summary>
	private float localDeltaTime = FIXED_DELTA_TIME;
	
	private float localDeltaTimeVel;
	

	// Input options
	
	public bool invertX = false;
	
	public bool invertY = false;
	
	private int frameCounter = 0;
	private PlayerAvatar playerAvatar;
	
	private bool timeWarp;
	
	void Start()
	{
		playerAvatar = CharHelper.GetAvatar();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (camera && playerAvatar)
	    {
			bool alive = playerAvatar.Alive;
			Transform charTransform = playerAvatar.Alive ? playerAvatar.trans : playerAvatar.avatarDeadTransformToFollow;
			
			// The counter cycles 0 to 11, so a new noise direction is drawn once every 12 frames.
			frameCounter = (frameCounter > 10) ? 0 : frameCounter + 1;
			
			if (frameCounter == 0)
			{
				nextRandom = UnityEngine.Random.onUnitSphere;
			}
			
			if(Input.GetKeyUp(KeyCode.O) || Input.GetKeyUp(KeyCode.Keypad1))
			{
				camera.enabled = !camera.enabled;
			}
	
			if(Input.GetKeyUp(KeyCode.I) || Input.GetKeyUp(KeyCode.Keypad3))
			{
				timeWarp = !timeWarp;
			}
			
			if(timeWarp)
			{
			    Time.timeScale = MathUtils.SmoothDamp(Time.timeScale, timeWarpVelocity, ref timeVel, 0.5f, 1000, FIXED_DELTA_TIME);
				localDeltaTime = MathUtils.SmoothDamp(localDeltaTime, 0.05f, ref localDeltaTimeVel, 0.5f, 1000, FIXED_DELTA_TIME);
				
			}
			else
			{
				Time.timeScale = MathUtils.SmoothDamp(Time.timeScale, 1, ref timeVel, 0.5f, 1000, FIXED_DELTA_TIME);
				localDeltaTime = MathUtils.SmoothDamp(localDeltaTime, FIXED_DELTA_TIME, ref localDeltaTimeVel, 0.5f, 1000, FIXED_DELTA_TIME);
			}
			
			// Keeps the physics step in proportion to the time scale: 1/50 s at scale 1 and 0.001
			// s at 0.05, so physics still takes about 50 steps per real second.
			Time.fixedDeltaTime = 1f / (50.0f / Time.timeScale); 
			
			if(Input.GetMouseButton(0))
		    {
				// Drag is scaled by localDeltaTime, so orbiting slows along with slow motion.
				float deltaX = (Input.GetAxis("Mouse X") * localDeltaTime * (invertX? -1f : 1f)) * orbitSensibility;
				
				float deltaY = (Input.GetAxis("Mouse Y") * localDeltaTime * (invertY? -1f : 1f)) * orbitSensibility;
				
				phi += deltaY;
				
				 theta += deltaX;
		    }
			
			phi = Mathf.Clamp(phi, Mathf.PI / 32f, Mathf.PI / 2f );
			
			float deltaZ =  -Input.GetAxis("Mouse ScrollWheel") * zoomSensibility;
			
			// Scrolling shifts the target field of view within 5 to 85 degrees, plus a tiny noise
			// term, and the current value is damped toward it.
			camera.fov = MathUtils.SmoothDamp(camera.fov, Mathf.Clamp(camera.fov + deltaZ, 5, 85) + nextRandom.x * 0.01f , ref fovVelocity, localDeltaTime * 3, Mathf.Infinity, localDeltaTime);
	
			
			Vector3 nextNoise = nextRandom * noiseMagnitude;
			
			// Theta swings around the target's forward/right plane and phi sets the height; theta
			// PI and phi PI/4 at distance 20 put the camera 20 behind and about 14 above.
			Vector3 xDir = ((charTransform.forward * Mathf.Cos(theta) + charTransform.right * Mathf.Sin(theta))) * orbitDistance;
			
			// After death the target's own up axis is used, so the orbit follows a tumbling body.
			Vector3 yDir = ((alive ? Vector3.up : charTransform.up) * Mathf.Sin(phi) ) * orbitDistance;
			
			if (followTarget)
			{
				 posDisplacement = Vector3.SmoothDamp(posDisplacement, xDir + yDir + nextNoise * 0.25f, ref posVel , localDeltaTime * 25, Mathf.Infinity, localDeltaTime);
			}
			else
			{
				 // Without following, only noise is damped in, and it is then added to the current
				 // position each frame, so the camera drifts instead of orbiting.
				 posDisplacement = Vector3.SmoothDamp(posDisplacement, nextNoise * 0.25f, ref posVel , localDeltaTime * 25, Mathf.Infinity, localDeltaTime);
			}
			
			
			if(followTarget)
			{
				transform.position = charTransform.position + posDisplacement;
			}
			else
			{
				transform.position += posDisplacement;
			}
			
			transform.LookAt (charTransform);
			
			// Rotation noise damps more slowly (50 times localDeltaTime) and is applied after
			// LookAt as a small Euler offset in degrees.
			rotNoise = Vector3.SmoothDamp(rotNoise, nextNoise, ref rotVel , localDeltaTime * 50, Mathf.Infinity, localDeltaTime);
			
			transform.rotation = transform.rotation * Quaternion.Euler( rotNoise * 1);
		}
	}
}
