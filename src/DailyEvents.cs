/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using Gts.v1;

public class DailyEvents : MonoBehaviour {
}
