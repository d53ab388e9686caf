/* x */
using UnityEngine;

public class BloodSplat : MonoBehaviour
{
}
