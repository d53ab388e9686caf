/*
 * Restarts a particle burst on each pickup and grows its size with each pickup in a quick streak;
 * the streak resets after one second without a pickup.
 */
using UnityEngine;

public class CoinPickupEffect : MonoBehaviour
{
	public ParticleSystem particles;

	private int counter;

	private float timeCounter;

	public float baseSize = 2f;

	public float multiplierPerCoin = 0.5f;

	public int maxCoins = 10;

	public void Update()
	{
		if (counter > 0)
		{
			timeCounter += Time.deltaTime;
			if (timeCounter > 1f)
			{
				counter = 0;
				timeCounter = 0f;
			}
		}
	}

	public void OnItemPickUp()
	{
		particles.Stop();
		particles.Clear();
		particles.Play();
		// Size uses the count before this pickup. With the defaults, the first pickup gives 2 and
		// the fourth gives 3.5, and the size is capped at 7.
		particles.startSize = baseSize + Mathf.Clamp((float)counter * multiplierPerCoin, 0f, (float)maxCoins * multiplierPerCoin);
		counter++;
		timeCounter = 0f;
	}
}
