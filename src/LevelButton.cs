/*
 * Holds a level button's checkboxes and option, and fills Checkbox from the children when it is
 * null.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
    public GUI3DCheckbox[] Checkbox;
    public GUI3DOption Option;

    void OnEnable()
    {
        if(Checkbox == null)
        {
            Checkbox = GetComponentsInChildren<GUI3DCheckbox>();
        }
    }
}
