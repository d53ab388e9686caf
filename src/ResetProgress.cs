/*
 * On release, clears all PlayerPrefs entries, replaces game data with a new FF_GameData, resets
 * ConfigParams progress and disposes the shop. It then saves the fresh data, forces it to the
 * server and flushes preferences.
 */
using UnityEngine;

public class ResetProgress : MonoBehaviour
{
	GUI3DButton button;
    void OnEnable()
    {
		if(button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnRelease(GUI3DOnReleaseEvent evt)
    {
        PlayerPrefsWrapper.DeleteAll();
        PlayerAccount.GameData = new FF_GameData();
        ConfigParams.Instance.ResetProgress();
        Shop.Dispose();
        PlayerAccount.GameData.Save();
		PlayerAccount.GameData.ForceWriteToServer();
		PlayerPrefsWrapper.Save();
    }
}
