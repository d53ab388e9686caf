/* x */
using UnityEngine;

public class AvatarFlags
{
}
