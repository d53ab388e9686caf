/*
 * Shows the avatar's collected coin count, with fresh pickups shown as a temporary "base +gain"
 * suffix that merges into the base once plusTimeout passes without another gain. Update polls the
 * avatar every frame but rewrites the text at most MAX_UPDATE_RATE times per second, measured in
 * real time.
 */
using UnityEngine;

/// <summary>
/// Collected coins in the current run.
/// </summary>
public class CollectedCoinsGUI : MonoBehaviour {
    GUI3DText text;
    int lastCoins = 0;
    float lastUpdateTime = 0;

    float lastShowCoinsPlusTime = 0;
    int lastShowCoinsBase = 0;
    int lastShowCoinsPlus = 0;
    public float plusTimeout = 1.0f;
    const float MAX_UPDATE_RATE = 20; // Times per second
	
	void Awake () {
        text = GetComponent<GUI3DText>();
        lastCoins = 0;
        text.Text = "0";
    }

    void Update() 
    {
        // The timer counts down before the avatar check, so a pending suffix can expire even while
        // no avatar exists.
        lastShowCoinsPlusTime -= Time.deltaTime;

        if (!CharHelper.GetAvatar()) { return; }

        int currentCoins = CharHelper.GetAvatar().flags.collectedCoins;

        if (lastCoins != currentCoins || (lastShowCoinsPlus != 0 && lastShowCoinsPlusTime < 0))
        {
            // At 20 updates per second a rewrite needs more than 0.05 s since the last one; a
            // change arriving sooner waits for a later frame, because lastCoins is not yet
            // updated.
            if (Time.realtimeSinceStartup - lastUpdateTime > 1.0f / MAX_UPDATE_RATE)
            {
                lastUpdateTime = Time.realtimeSinceStartup;

                if (currentCoins > lastCoins) {
                    // Gains add up: from base 10, picking up 3 and then 2 coins within the timeout
                    // shows "10 +3" and then "10 +5", with the timer restarted on each gain.
                    lastShowCoinsPlus += currentCoins - lastCoins;
                    lastShowCoinsPlusTime = plusTimeout;
                } else if (currentCoins < lastCoins) {
                    lastShowCoinsBase = currentCoins;
                    lastShowCoinsPlus = 0;
                    lastShowCoinsPlusTime = 0;
                } else if (lastShowCoinsPlusTime < 0)
                {
                    lastShowCoinsBase = currentCoins;
                    lastShowCoinsPlus = 0;
                }

                if (lastShowCoinsPlus > 0) {
                    text.Text = string.Format("{0} +{1}", lastShowCoinsBase, lastShowCoinsPlus);
                } else {
                    text.Text = lastShowCoinsBase.ToString();
                }

                lastCoins = currentCoins;
            }
        }
    }
}
