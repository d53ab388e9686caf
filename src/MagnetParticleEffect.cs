/* The magnet's pulse around the rider when it pulls a pick-up: a particle ring scaled to the
 * magnet's radius that plays once and then puts itself away. */
using UnityEngine;

public class MagnetParticleEffect : MonoBehaviour
{
	public ParticleSystem[] particles = new ParticleSystem[0];
	public float radiusToScale = 1f;
	public float duration = 0.5f;

	private float timeLeft;

	public void PlayEffect(float radius)
	{
		transform.localScale = Vector3.one * radius * radiusToScale;
		timeLeft = duration;
		for (int i = 0; i < particles.Length; i++)
		{
			if (particles[i])
			{
				particles[i].Clear();
				particles[i].Play();
			}
		}
	}

	public void Update()
	{
		if (timeLeft <= 0f)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
