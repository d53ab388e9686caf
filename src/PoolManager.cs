/*
 * PoolManager (in progress).
 */
using UnityEngine;

public class PoolManager : MonoBehaviorSingleton<PoolManager>
{
}
