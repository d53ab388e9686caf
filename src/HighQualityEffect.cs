/*
 * Switches its game object off at start when quality is LOW.
 */
using UnityEngine;

public class HighQualityEffect : MonoBehaviour 
{
    // Use this for initialization
    void Start()
    {
        if (QualityManager.GetQuality() == Quality.LOW)
            gameObject.SetActive(false);
    }
}
