/*
 * On the main menu, with no popup open, pressing Escape (the Android back key) shows a
 * confirmation popup. OnClose quits the application only if the answer is Yes.
 */
using UnityEngine;

public class MainMenuQuit : MonoBehaviour 
{
    void Update () 
	{
        if (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == "MainMenu" &&
            Input.GetKeyDown(KeyCode.Escape) &&
            GUI3DPopupManager.Instance.CurrentPopup == null)
        {
            GUI3DPopupManager.Instance.ShowPopup("Confirm", "Are you sure you want to close the game?", OnClose);
		}
    }

    public void OnClose(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Yes)
        {
            Application.Quit();
        }
    }
}
