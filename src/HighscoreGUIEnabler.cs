/*
 * Hides its object on enable when there is no game data or the highscore is 0, and shows it
 * otherwise.
 */
using UnityEngine;

public class HighscoreGUIEnabler : MonoBehaviour {

    #region Unity events
    void OnEnable() {
        if(GameDataBase<GameData>.Instance == null || GameDataBase<GameData>.Instance.GetHighscore() == 0) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(true);
        }
    }
    #endregion
}
