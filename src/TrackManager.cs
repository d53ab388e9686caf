/*
 * TrackManager (in progress).
 */
using UnityEngine;

public class TrackManager : MonoBehaviorSingleton<TrackManager>
{
}
