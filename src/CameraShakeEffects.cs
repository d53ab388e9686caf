/*
 * Shakes the camera it sits on. A shake has a strength and a duration and fades out linearly; a
 * new shake takes over when it is stronger than what is left of the current one, or always when
 * restart is set. Each LateUpdate moves the camera by a random offset of the current strength, and
 * the offset is taken back after the frame is drawn (or before the next one, when the camera was
 * not moved meanwhile), so the following code never sees it.
 */
using UnityEngine;

public class CameraShakeEffects : MonoBehaviour
{
	private const float LIGHT_SHAKE_AMOUNT = 0.25f;
	private const float MEDIUM_SHAKE_AMOUNT = 0.5f;
	private const float HEAVY_SHAKE_AMOUNT = 1.0f;

	private float shakeAmount = 0.0f;
	private float shakeDuration = 0.0f;
	private float shakeTimeLeft = 0.0f;

	private bool offsetApplied = false;
	private Vector3 appliedOffset = Vector3.zero;
	private Vector3 shakenPosition = Vector3.zero;

	public void LightCameraShake(float duration)
	{
		ShakeCamera(LIGHT_SHAKE_AMOUNT, duration);
	}

	public void MediumCameraShake(float duration)
	{
		ShakeCamera(MEDIUM_SHAKE_AMOUNT, duration);
	}

	public void HeavyCameraShake(float duration)
	{
		ShakeCamera(HEAVY_SHAKE_AMOUNT, duration);
	}

	public void ShakeCamera(float amount, float duration, bool restart = false)
	{
		if (amount <= 0.0f || duration <= 0.0f)
		{
			return;
		}

		if (restart || amount >= GetCurrentAmount())
		{
			shakeAmount = amount;
			shakeDuration = duration;
			shakeTimeLeft = duration;
		}
	}

	/// <summary>
	/// A shake from a source at position: full strength at the camera, fading to nothing at
	/// maxDistance.
	/// </summary>
	public void ShakeCameraByDistance(Vector3 position, float maxDistance, float amount, float duration)
	{
		if (maxDistance <= 0.0f)
		{
			return;
		}

		float distance = Vector3.Distance(transform.position, position);
		float factor = 1.0f - Mathf.Clamp01(distance / maxDistance);
		if (factor > 0.0f)
		{
			ShakeCamera(amount * factor, duration);
		}
	}

	public void LateUpdate()
	{
		// Not drawn since the last offset: take it back unless something else placed the camera.
		if (offsetApplied)
		{
			if (transform.position == shakenPosition)
			{
				transform.position = transform.position - appliedOffset;
			}
			offsetApplied = false;
		}

		float dt = Time.deltaTime;
		if (shakeTimeLeft <= 0.0f || dt <= 0.0f)
		{
			return;
		}

		shakeTimeLeft = Mathf.Max(shakeTimeLeft - dt, 0.0f);
		float amount = GetCurrentAmount();
		if (amount <= 0.0f)
		{
			return;
		}

		appliedOffset = Random.insideUnitSphere * amount;
		transform.position = transform.position + appliedOffset;
		shakenPosition = transform.position;
		offsetApplied = true;
	}

	public void OnPostRender()
	{
		RemoveOffset();
	}

	public void OnDisable()
	{
		RemoveOffset();
		shakeTimeLeft = 0.0f;
	}

	private void RemoveOffset()
	{
		if (offsetApplied)
		{
			transform.position = transform.position - appliedOffset;
			offsetApplied = false;
		}
	}

	private float GetCurrentAmount()
	{
		if (shakeTimeLeft <= 0.0f || shakeDuration <= 0.0f)
		{
			return 0.0f;
		}
		return shakeAmount * (shakeTimeLeft / shakeDuration);
	}
}
