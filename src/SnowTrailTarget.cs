/* x */
using UnityEngine;

public class SnowTrailTarget : MonoBehaviour
{
}
