/*
 * OccusionByCaves (in progress).
 */
using UnityEngine;

public class OccusionByCaves : MonoBehaviour
{
}
