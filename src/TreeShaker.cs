/*
 * Shakes a tree (an ItemShakeable) that an avatar ran into: its model wobbles about its base with a
 * swing that dies out over SHAKE_DURATION, and when the player hit it, snow falls from its top.
 * One tree shakes at a time; a new hit on another tree puts the previous one back at rest.
 */
using UnityEngine;

public class TreeShaker : MonoBehaviorSingleton<TreeShaker>
{
	private const float SHAKE_DURATION = 1.0f;
	private const float SHAKE_ANGLE = 6.0f;
	private const float SHAKE_FREQUENCY = 4.0f;

	private ItemShakeable shakingItem = null;
	private Transform shakingModel = null;
	private Quaternion restRotation = Quaternion.identity;
	private float shakeTime = 0.0f;

	public void TryShakeItem(Item item, bool isPlayer)
	{
		ItemShakeable shakeable = item as ItemShakeable;
		if (shakeable == null || shakeable.model == null)
		{
			return;
		}

		if (shakeable == shakingItem)
		{
			return;
		}

		StopShaking();

		shakingItem = shakeable;
		shakingModel = shakeable.model.transform;
		restRotation = shakingModel.localRotation;
		shakeTime = 0.0f;

		if (isPlayer)
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayTreeShakeSnow(shakingModel, GetTopLocalPosition(shakingModel));
		}
	}

	public void Update()
	{
		if (shakingItem == null)
		{
			return;
		}

		// The item went back to its pool with its chunk.
		if (!shakingItem || !shakingModel || !shakingItem.gameObject.activeInHierarchy)
		{
			StopShaking();
			return;
		}

		shakeTime += Time.deltaTime;
		if (shakeTime >= SHAKE_DURATION)
		{
			StopShaking();
			return;
		}

		float fade = 1.0f - shakeTime / SHAKE_DURATION;
		float angle = SHAKE_ANGLE * fade * Mathf.Sin(shakeTime * SHAKE_FREQUENCY * Mathf.PI * 2.0f);
		shakingModel.localRotation = restRotation * Quaternion.AngleAxis(angle, Vector3.right);
	}

	private void StopShaking()
	{
		if (shakingModel)
		{
			shakingModel.localRotation = restRotation;
		}

		shakingItem = null;
		shakingModel = null;
	}

	private Vector3 GetTopLocalPosition(Transform model)
	{
		Renderer modelRenderer = model.renderer;
		if (modelRenderer == null)
		{
			modelRenderer = model.GetComponentInChildren<Renderer>();
		}

		if (modelRenderer == null)
		{
			return Vector3.zero;
		}

		Bounds bounds = modelRenderer.bounds;
		Vector3 top = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
		return model.InverseTransformPoint(top);
	}
}
