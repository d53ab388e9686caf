/*
 * Pops in the Grimmy name banner through a GUI3DPopFrontTransition on the same object, and does
 * nothing when none is attached.
 */
using UnityEngine;

public class IntroductionGrimmyName : MonoBehaviorSingleton<IntroductionGrimmyName>
{
    public void Show()
    {
        if (gameObject.GetComponent<GUI3DPopFrontTransition>())
        {
            gameObject.GetComponent<GUI3DPopFrontTransition>().StartTransition();
        }
    }
}
