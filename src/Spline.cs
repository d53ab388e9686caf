/*
 * Spline (in progress).
 */
using UnityEngine;

public class Spline
{
}
