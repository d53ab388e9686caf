/*
 * SegmentItemReference (in progress).
 */
using UnityEngine;

public class SegmentItemReference
{
}
