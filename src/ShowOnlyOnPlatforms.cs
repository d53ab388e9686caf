/*
 * When enabled, hides its object if the current platform is not in the platforms list. An empty or
 * unassigned list shows it on every platform.
 */
using UnityEngine;

public class ShowOnlyOnPlatforms : MonoBehaviour
{
    public RuntimePlatform[] platforms;

    private GUI3DObject guiObject;
    private GUI3DText text;

    private void OnEnable()
    {
        if (guiObject == null)
        {
            guiObject = GetComponent<GUI3DObject>();
        }

        if (text == null)
        {
            text = GetComponent<GUI3DText>();
        }

        // Hiding prefers the GUI3DText, then the GUI3DObject, and only with neither present
        // deactivates the whole GameObject. Nothing here ever shows the object again.
        if (!isVisible())
        {
            if (text != null)
            {
                text.SetVisible(false);
            }
            else if (guiObject != null)
            {
                guiObject.SetVisible(false);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    private bool isVisible()
    {
        // A list of, say, Android and IPhonePlayer returns true only on those two platforms.
        if (platforms != null && platforms.Length > 0)
        {
            foreach (RuntimePlatform platform in platforms)
            {
                if (Application.platform == platform)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }
}
