/* x */
using UnityEngine;

public class Avatar : MonoBehaviour
{
}
