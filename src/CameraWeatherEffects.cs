/* x */
using UnityEngine;

public class CameraWeatherEffects : MonoBehaviorSingleton<CameraWeatherEffects>
{
}
