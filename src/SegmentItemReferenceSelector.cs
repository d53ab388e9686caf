/*
 * SegmentItemReferenceSelector (in progress).
 */
using UnityEngine;

public class SegmentItemReferenceSelector
{
}
