/* x */
using UnityEngine;

public class SafetySpring : MonoBehaviour
{
}
