/*
 * On enable, resets the assigned GuiObject's rotation to identity and looks up the popup
 * component.
 */
using UnityEngine;

public class PowerUpGUI : MonoBehaviour {

    public GUI3DObject GuiObject;

    GUI3DPopup popup;

    void OnEnable() {

        if (popup == null) {
            popup = GetComponent<GUI3DPopup>();
        }
        if (GuiObject != null) {
            // Any rotation left over from an earlier display is cleared before the object is shown
            // again.
            GuiObject.transform.rotation = Quaternion.identity;
        }
    }

    void Update() {
        
    }
}
