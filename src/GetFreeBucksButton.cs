/*
 * Opens the offer wall when its button is released, only on Android and iPhone players. The
 * release handler is attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class GetFreeBucksButton : MonoBehaviour 
{
    private GUI3DButton button;

    void OnEnable()
    {
        if (button == null) 
        {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent += OnRelease;
    }

    void OnDisable()
    {
        if (button == null) 
        {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent -= OnRelease;
    }

    private void OnRelease(GUI3DOnReleaseEvent evt)
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            OfferWallManager.ShowOfferWall();
        }
    }
}
