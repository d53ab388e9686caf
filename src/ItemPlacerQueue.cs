/*
 * ItemPlacerQueue (in progress).
 */
using UnityEngine;

public class ItemPlacerQueue
{
}
