/*
 * Subscribes its release handler to the GUI3DButton on the same object while enabled.
 */
using UnityEngine;

public class ModifyStartingDistanceButton : MonoBehaviour {
    public bool resetDistance = false;
    public int addDistance = 0;

    private GUI3DButton button;

    private void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent += ReleaseEvent;
    }

    /// <summary>
    /// Unsubscribing on disable stops a disabled button from reaching the handler and avoids a
    /// double subscription when the object is enabled again.
    /// </summary>
    private void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= ReleaseEvent;
    }

    private void ReleaseEvent(GUI3DOnReleaseEvent evt) {
    }
}
