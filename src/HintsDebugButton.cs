/*
 * Calls Refresh on the linked Hints each time the button is released, stepping through the hints
 * in order. The handler is added on enable and removed on disable, so re-enabling does not stack
 * handlers.
 */
using UnityEngine;

public class HintsDebugButton : MonoBehaviour
{
    public Hints Hint;
    GUI3DButton button;

#region Unity events
    void OnEnable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();
        
        button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnDisable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();

        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }
#endregion

    void OnRelease(GUI3DOnReleaseEvent evt)
    {
        if(this.Hint != null)
            this.Hint.Refresh();
    }
}
