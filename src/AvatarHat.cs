/* x */
using UnityEngine;

public class AvatarHat : MonoBehaviour
{
}
