/*
 * IntroductionTrackGenerator (in progress).
 */
using UnityEngine;

public class IntroductionTrackGenerator
{
}
