/*
 * Forwards calls to singletons to show the player and Grimmy name banners and to play the abyss
 * fall and penguin idle sounds. It holds no state of its own.
 */
using UnityEngine;

public class IntroductionCamera : MonoBehaviour
{
    public void ShowPlayerName()
    {
        MonoBehaviorSingleton<IntroductionFredName>.Instance.Show();
    }
    
    public void ShowGrimmyName()
    {
        MonoBehaviorSingleton<IntroductionGrimmyName>.Instance.Show();
    }

    public void PlayAbyss()
    {
        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_DEAD_FALL_INTO_ABYSS);
    }

    /// <summary>
    /// A value of 1 plays the first penguin idle sound. Any other value, such as 0 or 2, plays the
    /// second.
    /// </summary>
    public void PlayPenguin(int i)
    {
        if (i == 1)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PENGUIN_IDLE1);
        }
        else
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PENGUIN_IDLE2);
        }
    }
}
