/*
 * Keeps a fixed set of 30 inactive lightning objects, lends them out with a chosen lifetime range
 * and takes them back, so strikes never instantiate during play. Objects on loan are tracked in a
 * list that serves two purposes: returning them all at once, and tinting the player character
 * toward blue each frame according to the nearest active strike. Initialize must run before
 * GetLightning, because it builds the queue and caches the avatar that Update measures distances
 * from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningPool : MonoBehaviorSingleton<LightningPool>
{
    private const int POOL_SIZE = 30;
    public GameObject lightningPrefab;
    /// <summary>
    /// Set from outside before strikes appear; it is the colour the character tint blends away from
    /// as a strike gets closer.
    /// </summary>
    [HideInInspector]
    public Color characterBaseTint;

    Queue<GameObject> lightningPool;
    /// <summary>
    /// Holds every object currently on loan; both Update and ReturnAll walk this list.
    /// </summary>
    List<GameObject> usedLightning;
    PlayerAvatar player;
    protected override void Initialize()
    {
        lightningPool = new Queue<GameObject>();
        usedLightning = new List<GameObject>();
        player = CharHelper.GetAvatar();
        for (int i = 0; i < POOL_SIZE; i++)
        {
            GameObject lightning = (GameObject)GameObject.Instantiate(lightningPrefab);
            lightning.SetActive(false);
            lightningPool.Enqueue(lightning);
        }
    }

    /// <summary>
    /// Returns null once all 30 objects are on loan, and callers must handle that.
    /// </summary>
    public GameObject GetLightning(float minLife, float maxLife)
    {
        if (lightningPool.Count == 0)
        {
            return null;
        }
        GameObject lightning = lightningPool.Dequeue();
        Lightning script = lightning.GetComponent<Lightning>();
        script.minLifeTime = minLife;
        script.maxLifeTime = maxLife;
        script.Initialize();
        lightning.SetActive(true);
        usedLightning.Add(lightning);
        return lightning;
    }

    public void Update()
    {
        // Runs only when quality is exactly STANDARD, not at higher levels.
        if ( QualityManager.GetQuality() == Quality.STANDARD)
        {
            // tint color when lightning
            GameObject closestLighning = null;
            float smallestDistance = float.PositiveInfinity;
            // Linear scan over active strikes for the one nearest the player.
            for (int i = 0; i < usedLightning.Count; i++)
            {
                float distance = (player.trans.position - usedLightning[i].transform.position).magnitude;
                if (distance < smallestDistance)
                {
                    smallestDistance = distance;
                    closestLighning = usedLightning[i];
                }
            }

            if (closestLighning)
            {
                float att = MonoBehaviorSingleton<LightingManager>.Instance.characterAttenuation;
                // The random flicker puts this between (0.6,0.6,3) and (0.9,0.9,4.5) each frame.
                Color col = new Color(0.2f, 0.2f, 1f) * 3 * (1 + Random.value * 0.5f);
                // Color.Lerp clamps t, so at distance 10 the tint is halfway between the base tint
                // and the flicker colour, and at 20 or more it stays at the base tint.
                Color tint = Color.Lerp(characterBaseTint, col, 1 - smallestDistance / 20);
                // Character attenuation then pulls the result toward white; an att of 1 gives pure
                // white.
                tint = tint * (1 - att) + Color.white * att;
                // Skipped while the lighting manager runs a transition or flash, so those are not
                // overwritten.
                if (!MonoBehaviorSingleton<LightingManager>.Instance.IsTransitionActive() && !MonoBehaviorSingleton<LightingManager>.Instance.IsFlashActive())
                {
                    MonoBehaviorSingleton<LightingManager>.Instance.SetCharacterColor(tint);
                }
            }
        }
    }

    public void Reset()
    {
        ReturnAll();
    }


    public void ReturnLightning(GameObject lightning)
    {
        lightning.SetActive(false);
        usedLightning.Remove(lightning);
        lightningPool.Enqueue(lightning);
    }

    public void ReturnAll()
    {
        // The list is cleared once after the loop rather than removing each item inside it, which
        // keeps the indices valid during iteration.
        for (int i = 0; i < usedLightning.Count; i++)
        {
            GameObject lightning = usedLightning[i];
            lightning.SetActive(false);
            lightningPool.Enqueue(lightning);
        }

        usedLightning.Clear();
    }
}
