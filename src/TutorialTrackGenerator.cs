/*
 * TutorialTrackGenerator (in progress).
 */
using UnityEngine;

public class TutorialTrackGenerator
{
}
