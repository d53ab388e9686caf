/*
 * SegmentItemReferenceRail (in progress).
 */
using UnityEngine;

public class SegmentItemReferenceRail
{
}
