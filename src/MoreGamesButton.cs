/*
 * When its button is released, opens a store link and logs a more-games stat event tagged with the
 * configured game id. The subscription follows the component's enable and disable lifetime.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour {
    public string gameIdForFlurry;
    public string androidURL;
    public string iOSURL_iPhone_And_iPod;
    public string iOSURL_iPad;

    private GUI3DButton button;
    
    private void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent += OnRelease;
    }

    private void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= OnRelease;
    }


    void OnRelease(GUI3DOnReleaseEvent evt) {
        Application.OpenURL(androidURL);
        StatsManager.LogEvent(StatVar.MORE_GAMES, gameIdForFlurry);
    }
}
