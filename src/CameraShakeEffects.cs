/* x */
using UnityEngine;

public class CameraShakeEffects : MonoBehaviour
{
}
