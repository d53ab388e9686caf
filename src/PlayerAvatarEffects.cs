/* x */
using UnityEngine;

public class PlayerAvatarEffects : MonoBehaviour
{
}
