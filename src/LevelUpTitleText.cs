/*
 * Sets its GUI3DText, on every enable, to the localized LevelUp "level" text and the current level
 * capped at 50.
 */
using UnityEngine;

public class LevelUpTitleText : MonoBehaviour
{
    private GUI3DText text;
    
    void Awake()
    {
        GUI3DLocalization.Instance.Load("LevelUp");
    }

    void OnEnable()
    {
        if (text == null)
            text = GetComponent<GUI3DText>();

        text.Text = GUI3DLocalization.Instance.GetText("LevelUp", "level", "!BAD_TEXT!") + " " + Mathf.Min(MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentLevel, 50);
    }
}
