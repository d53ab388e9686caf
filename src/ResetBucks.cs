/*
 * On release, sets the player's hard cash to zero and saves the game data immediately; the release
 * handler is bound only while the component is enabled.
 */
using UnityEngine;

public class ResetBucks : MonoBehaviour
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
        GameDataBase<GameData>.Instance.PlayerHardCash = 0;
		GameDataBase<GameData>.Instance.Save();
    }
}
