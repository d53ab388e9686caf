/*
 * Dims a light (such as a vehicle's headlight) while the rider is outside a cave, and brings it
 * to full intensity under a cave roof, by fading toward the target each frame.
 */
using UnityEngine;

public class OccusionByCaves : MonoBehaviour
{
	public float outsideIntensity = 0f;
	public float fadeSpeed = 2f;

	private Light targetLight;
	private float insideIntensity;

	public void Awake()
	{
		targetLight = GetComponent<Light>();
		if (targetLight != null)
		{
			insideIntensity = targetLight.intensity;
		}
	}

	public void Update()
	{
		if (targetLight == null || !MonoBehaviorSingleton<TrackManager>.IsAvailable())
		{
			return;
		}
		TrackPath path = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath;
		if (path == null)
		{
			return;
		}
		TrackChunkHitInfo info = path.GetChunkBelowInfo(transform.position, Vector3.down, transform.forward, 0f);
		bool inCave = info.chunk != null && (info.chunk.sidewallMeshGenerator.hasCeiling || (info.chunk.extraSidewallMeshGenerator != null && info.chunk.extraSidewallMeshGenerator.type != ExtraSidewallMeshGeneratorType.None));
		float target = inCave ? insideIntensity : outsideIntensity;
		targetLight.intensity = Mathf.MoveTowards(targetLight.intensity, target, fadeSpeed * Time.deltaTime * Mathf.Max(0.01f, insideIntensity));
	}

	public void OnDisable()
	{
		if (targetLight != null)
		{
			targetLight.intensity = insideIntensity;
		}
	}
}
