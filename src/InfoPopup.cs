/*
 * Sets a popup's icon whenever the object is enabled. It reads an atlas name, a sprite name and an
 * optional float scale from the sibling GUI3DPopup's Params array, and does nothing if the array
 * does not match that layout.
 */
using UnityEngine;

public class InfoPopup : MonoBehaviour
{
    private GUI3DPopup popup;

    void OnEnable()
    {
        if (popup == null)
        {
            popup = GetComponent<GUI3DPopup>();
        }

        if (popup != null)
        {
            object[] icon = popup.Params;
            if ((icon != null) && (popup.Icon != null) && (icon.Length >= 2) && (icon[0] is string) && (icon[1] is string))
            {
                string atlasName = icon[0] as string;
                string spriteName = icon[1] as string;
                float scale = 1f;
                if ((icon.Length >= 3) && (icon[2] is float))
                {
                    scale = (float)icon[2];
                }

                GUI3DSkinType skinType = GUI3DGlobalParameters.Instance.GetSkinType(atlasName, spriteName);

                // Zeroes ObjectSize before the first refresh, then scales whatever size that
                // refresh left. Example: 0.5 turns 128x64 into 64x32. A scale boxed as double or
                // int fails the float test and stays 1.
                popup.Icon.ObjectSize = Vector2.zero;
                popup.Icon.RefreshMaterial(skinType);
                if (scale != 1f)
                {
                    popup.Icon.ObjectSize = new Vector2(popup.Icon.ObjectSize.x * scale, popup.Icon.ObjectSize.y * scale);
                    popup.Icon.RefreshMaterial(skinType, true);
                }
            }
        }
    }
}
