/* x */
using UnityEngine;

public class TreeShaker : MonoBehaviour
{
}
