/* x */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviorSingleton<CameraFollowPlayer>
{
}
