/*
 * SegmentItemReferenceRailPoint (in progress).
 */
using UnityEngine;

public class SegmentItemReferenceRailPoint
{
}
