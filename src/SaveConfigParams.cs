/*
 * Saves the config settings whenever this component is disabled.
 */
using UnityEngine;

public class SaveConfigParams : MonoBehaviour
{
    private void OnDisable()
    {
        ConfigParams.Instance.SaveSettings();
    }
}
