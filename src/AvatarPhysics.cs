/* x */
using UnityEngine;

public class AvatarPhysics
{
}
