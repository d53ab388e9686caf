/* The weather particles that travel with the game camera: the blizzard (WeatherBlizzard) and the
 * falling particles, snow, rain (WeatherLightning) and ashes (WeatherMeteorShower). Reset puts the
 * weather back to plain snowfall at the start of a game. */
using UnityEngine;

public class CameraWeatherEffects : MonoBehaviorSingleton<CameraWeatherEffects>
{
	[System.Serializable]
	public class Snowfall
	{
		public ParticleSystem snow;
		public ParticleSystem rainfall;
		public ParticleSystem ashes;
	}

	public BlizzardParticles blizzard;
	public Snowfall snowfall = new Snowfall();

	public void Reset()
	{
		if (blizzard)
		{
			if (blizzard.particles)
			{
				blizzard.particles.enableEmission = false;
			}
			blizzard.gameObject.SetActive(false);
		}
		if (snowfall.snow)
		{
			snowfall.snow.enableEmission = true;
		}
		if (snowfall.rainfall)
		{
			snowfall.rainfall.enableEmission = false;
		}
		if (snowfall.ashes)
		{
			snowfall.ashes.enableEmission = false;
		}
	}
}
