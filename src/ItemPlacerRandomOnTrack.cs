/*
 * ItemPlacerRandomOnTrack (in progress).
 */
using UnityEngine;

public class ItemPlacerRandomOnTrack : MonoBehaviour
{
}
