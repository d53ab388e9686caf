/* x */
using UnityEngine;

public class StretchableBloodSplat : MonoBehaviour
{
}
