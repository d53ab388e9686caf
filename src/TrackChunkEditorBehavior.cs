/*
 * TrackChunkEditorBehavior (in progress).
 */
using UnityEngine;

public class TrackChunkEditorBehavior : MonoBehaviour
{
}
