/* x */
using UnityEngine;

public class NpcState
{
}
