/*
 * SegmentItemStats (in progress).
 */
using UnityEngine;

public class SegmentItemStats
{
}
