/*
 * Segment (in progress).
 */
using UnityEngine;

public class Segment
{
}
