/*
 * LightProxy (in progress).
 */
using UnityEngine;

public class LightProxy : MonoBehaviour
{
}
