/*
 * DefaultTrackGenerator (in progress).
 */
using UnityEngine;

public class DefaultTrackGenerator
{
}
