/*
 * Returns to the main menu by running the GoMainMenu transition when the button is released. The
 * handler stays attached only while the object is enabled.
 */
using UnityEngine;

public class CancelLoginSocialButton : MonoBehaviour 
{
    private GUI3DButton button;
    
    void OnEnable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();
        
        // OnDisable removes an equal delegate, so enable and disable cycles do not stack handlers.
        button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnDisable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();

        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }
    
    private void OnRelease(GUI3DOnReleaseEvent evt)
    {
        GUI3DManager.Instance.ExecuteTransition("GoMainMenu", false);
    }
}
