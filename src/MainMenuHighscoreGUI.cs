/*
 * Shows the stored highscore in the GUI3DText on the same object, once on initialization and again
 * whenever RefreshHighscore is called.
 */
using UnityEngine;

public class MainMenuHighscoreGUI : MonoBehaviorSingletonGUI3D<MainMenuHighscoreGUI>
{
    GUI3DText text;

    protected override void Initialize()
    {
        RefreshHighscore();
    }

    protected override void Destroy() { }

    public void RefreshHighscore()
    {
        // The lookup is lazy, so an early call still finds the text; without a GUI3DText nothing
        // happens.
        if (text == null)
        {
            text = GetComponent<GUI3DText>();
        }
        if (text != null)
        {
            text.Number = GameDataBase<GameData>.Instance.GetHighscore();
        }
    }
}
