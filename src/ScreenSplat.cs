/* x */
using UnityEngine;

public class ScreenSplat : MonoBehaviour
{
}
