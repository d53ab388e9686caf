/*
 * A location button: on release it stores its Location with a difficulty and opens the
 * SelectDifficulty popup.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour
{
    public LocationType Location;

	GUI3DInteractiveObject button;

	void OnEnable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DInteractiveObject>();
        }
		if (button != null)
		{
            button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
		}
    }

    void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DInteractiveObject>();
        }
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnRelease(GUI3DOnReleaseEvent evt)
    {
        Debug.Log("Current location: " + Location);
        DifficultyType diff = LevelStartPreferences.Difficulty;
        // Switching location resets difficulty to Easy. For example, after Hard elsewhere, this
        // location starts at Easy, while reselecting the same location keeps Hard.
        if (LevelStartPreferences.Location != Location)
        {
            diff = DifficultyType.Easy;
        }
        LevelStartPreferences.SelectLocation(Location, diff); 
        GUI3DPopupManager.Instance.ShowPopup("SelectDifficulty");
    }
}
