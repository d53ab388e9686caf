/*
 * Turns the scene's sun over the run: the light's angle and intensity follow a day cycle of
 * cycleLength seconds. Reset starts the cycle again at its starting hour.
 */
using UnityEngine;

public class SunCycleManager : MonoBehaviorSingleton<SunCycleManager>
{
	public Light sun;
	public float cycleLength = 600f;
	/// <summary>
	/// Where in the cycle a run starts, 0 to 1 (0.25 morning, 0.5 noon).
	/// </summary>
	public float startTime = 0.35f;
	public float minIntensity = 0.3f;
	public float maxIntensity = 1f;

	private float time;

	public float CycleTime { get { return time; } }

	protected override void Initialize()
	{
		if (sun == null)
		{
			sun = GetComponent<Light>();
		}
		Reset();
	}

	public void Reset()
	{
		time = startTime;
		Apply();
	}

	public void Update()
	{
		if (cycleLength <= 0f)
		{
			return;
		}
		time = Mathf.Repeat(time + Time.deltaTime / cycleLength, 1f);
		Apply();
	}

	private void Apply()
	{
		if (sun == null)
		{
			return;
		}
		float elevation = Mathf.Sin(time * Mathf.PI * 2f - Mathf.PI * 0.5f);
		sun.transform.rotation = Quaternion.Euler(Mathf.Lerp(5f, 80f, Mathf.Clamp01(elevation * 0.5f + 0.5f)), time * 360f, 0f);
		sun.intensity = Mathf.Lerp(minIntensity, maxIntensity, Mathf.Clamp01(elevation * 0.5f + 0.5f));
	}
}
