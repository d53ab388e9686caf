/*
 * DecorationManager (in progress).
 */
using UnityEngine;

public class DecorationManager : MonoBehaviorSingleton<DecorationManager>
{
}
