/*
 * PoolGameObject (in progress).
 */
using UnityEngine;

public class PoolGameObject : MonoBehaviour
{
}
