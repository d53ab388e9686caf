/*
 * Stands for a point light in the scene (lanterns, lightning, meteors). While enabled it asks the
 * LightProxyManager for one of its few real lights; the light it is given follows the proxy and
 * takes its colour, range and intensity until the proxy is disabled and hands it back.
 */
using UnityEngine;

public class LightProxy : MonoBehaviour
{
	public Color lightColor = Color.white;
	public float lightRange = 10f;
	public float lightIntensity = 1f;

	/// <summary>
	/// Set by the manager: metres to the rider, negative infinity behind the rider.
	/// </summary>
	public float distanceToPlayer;

	private Light assignedLight;
	private Transform trans;

	public void Awake()
	{
		trans = transform;
	}

	public void OnEnable()
	{
		if (MonoBehaviorSingleton<LightProxyManager>.IsAvailable())
		{
			MonoBehaviorSingleton<LightProxyManager>.Instance.AddActiveProxy(this);
		}
	}

	public void OnDisable()
	{
		if (MonoBehaviorSingleton<LightProxyManager>.IsAvailable())
		{
			MonoBehaviorSingleton<LightProxyManager>.Instance.RemoveActiveProxy(this);
		}
		else
		{
			ReturnLight();
		}
	}

	public bool IsAssigned()
	{
		return assignedLight != null;
	}

	public void AssignLight(Light light)
	{
		assignedLight = light;
		UpdateLight();
	}

	/// <summary>
	/// Lets go of the light and returns it (null when none was held).
	/// </summary>
	public Light ReturnLight()
	{
		Light light = assignedLight;
		assignedLight = null;
		return light;
	}

	public void LateUpdate()
	{
		UpdateLight();
	}

	private void UpdateLight()
	{
		if (assignedLight == null)
		{
			return;
		}
		if (trans == null)
		{
			trans = transform;
		}
		assignedLight.transform.position = trans.position;
		assignedLight.color = lightColor;
		assignedLight.range = lightRange;
		assignedLight.intensity = lightIntensity;
	}
}
