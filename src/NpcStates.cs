/* x */
using UnityEngine;

public class NpcStates
{
}
