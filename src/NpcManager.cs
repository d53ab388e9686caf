/* x */
using UnityEngine;

public class NpcManager : MonoBehaviorSingleton<NpcManager>
{
}
