/*
 * SegmentItemsSet (in progress).
 */
using UnityEngine;

public class SegmentItemsSet
{
}
