/* The game camera. Each fixed step (PlayerAvatar.OnFixedUpdate) it comes after the player from
 * behind and above, looking ahead along the way the rider goes (the respawn's flight back too).
 * When the rider dies it hangs over the ragdoll (higher over a lava pit, by the flags' death cam
 * distance); when the versus or mob race is over it stays where it is and watches the rider go.
 * Reset snaps it into place.
 * parabolicRespawnCurve shapes the respawn's jump back to the track (ActPlayerRespawning). */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviorSingleton<CameraFollowPlayer>
{
	public float distance = 7f;
	public float height = 3.5f;
	public float lookAhead = 8f;
	public float lookHeight = 1f;
	public float positionSmoothing = 8f;
	public float rotationSmoothing = 6f;
	public float deadDistance = 6f;
	public float deadHeight = 6f;

	public AnimationCurve parabolicRespawnCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

	private Transform trans;
	private Vector3 followForward = Vector3.forward;
	private bool snap = true;

	protected override void Initialize()
	{
		trans = transform;
		snap = true;
	}

	public void Reset()
	{
		snap = true;
		UpdateCameraPosition();
	}

	public void UpdateCameraPosition()
	{
		if (!trans)
		{
			trans = transform;
		}
		PlayerAvatar player = CharHelper.GetAvatar();
		if (!player || player.trans == null)
		{
			return;
		}

		ActionCode state = player.avatarStateMachine != null ? player.avatarStateMachine.GetCurrentState() : ActionCode.NONE;
		Vector3 target = player.trans.position;
		Vector3 position;

		if (state == ActionCode.VERSUS_FINISHED || state == ActionCode.MOB_FINISHED)
		{
			// the race is over: stay and watch the rider go
			LookAt(target + Vector3.up * lookHeight, Time.deltaTime);
			return;
		}

		if (!player.Alive && state != ActionCode.RESPAWNING && player.avatarDeadTransformToFollow)
		{
			target = player.avatarDeadTransformToFollow.position;
			float up = deadHeight + Mathf.Max(0f, player.flags.deathCamVerticalInitialDistance);
			position = target - followForward * deadDistance + Vector3.up * up;
		}
		else
		{
			Vector3 forward = Vector3.ProjectOnPlane(player.trans.forward, Vector3.up);
			if (player.physics != null && player.physics.lastChunkBelowHitInfo.chunk != null)
			{
				forward = Vector3.ProjectOnPlane(player.physics.lastChunkBelowHitInfo.hitForward, Vector3.up);
			}
			if (forward.sqrMagnitude > 0.0001f)
			{
				followForward = snap ? forward.normalized : Vector3.Slerp(followForward, forward.normalized, Mathf.Clamp01(rotationSmoothing * Time.deltaTime));
			}
			position = target - followForward * distance + Vector3.up * height;
		}

		float dt = Time.deltaTime;
		if (snap)
		{
			trans.position = position;
		}
		else
		{
			trans.position = Vector3.Lerp(trans.position, position, Mathf.Clamp01(positionSmoothing * dt));
		}
		LookAt(target + followForward * lookAhead + Vector3.up * lookHeight, dt);
		snap = false;
	}

	private void LookAt(Vector3 point, float dt)
	{
		Vector3 direction = point - trans.position;
		if (direction.sqrMagnitude < 0.0001f)
		{
			return;
		}
		Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
		trans.rotation = snap ? rotation : Quaternion.Slerp(trans.rotation, rotation, Mathf.Clamp01(rotationSmoothing * dt));
	}
}
