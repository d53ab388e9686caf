/*
 * Drives the reaper animator's "ready" flag and the outhouse destruction. ReadyToStrike raises the
 * flag, and ShowGrimmyDestruction destroys the outhouse and lowers the flag.
 */
using UnityEngine;

public class IntroductionGrimmy : MonoBehaviour
{
    public OuthouseDestruction outhouse;
    public GameObject reaper;
    
    public void ReadyToStrike()
    {
        if (reaper && reaper.GetComponent<Animator>())
        {
            reaper.GetComponent<Animator>().SetBool("ready", true);
        }
    }
    
    public void ShowGrimmyDestruction()
    {
        if (outhouse)
        {
            outhouse.DestructByGrimmy();
            
            if (reaper && reaper.GetComponent<Animator>())
            {
                reaper.GetComponent<Animator>().SetBool("ready", false);
            }
        }
        
        // The smack sound plays even when no outhouse is assigned.
        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SMACK_1);
    }
}
