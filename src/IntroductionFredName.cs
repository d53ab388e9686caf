/*
 * Puts the name from AccessoryManager into the player banner and pops the banner in through a
 * GUI3DPopFrontTransition on the same object. Each text field and the transition are skipped when
 * absent.
 */
using UnityEngine;

public class IntroductionFredName : MonoBehaviorSingleton<IntroductionFredName>
{
    public GUI3DText playerText = null;
    public GUI3DText subText = null;

    public void SetSubtext(string s)
    {
        if (subText)
        {
            subText.Text = s;
        }
    }
    
    public void Show()
    {
        string playerName = MonoBehaviorSingleton<AccessoryManager>.Instance.GetPlayerName();
        if (playerText)
        {
            playerText.Text = playerName;
        }
        
        if (gameObject.GetComponent<GUI3DPopFrontTransition>())
        {
            gameObject.GetComponent<GUI3DPopFrontTransition>().StartTransition();
        }
    }
}
