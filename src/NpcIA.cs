/* x */
using UnityEngine;

public class NpcIA
{
}
