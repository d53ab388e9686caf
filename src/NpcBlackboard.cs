/* x */
using UnityEngine;

public class NpcBlackboard
{
}
