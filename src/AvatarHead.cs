/* x */
using UnityEngine;

public class AvatarHead : MonoBehaviour
{
}
