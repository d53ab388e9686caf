/*
 * SegmentsStats (in progress).
 */
using UnityEngine;

public class SegmentsStats
{
}
