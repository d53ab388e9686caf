/*
 * SunCycleManager (in progress).
 */
using UnityEngine;

public class SunCycleManager : MonoBehaviorSingleton<SunCycleManager>
{
}
