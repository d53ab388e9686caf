/*
 * Sets the attached text to "0" once, on Awake.
 */
using UnityEngine;

public class StartingDistanceText : MonoBehaviour
{
    GUI3DText text;

    void Awake()
    {
        text = GetComponent<GUI3DText>();

        text.Text = "0";
    }

    private void Update()
    {
    }
}
