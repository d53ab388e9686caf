/*
 * PenguinAnimation (in progress).
 */
using UnityEngine;

public class PenguinAnimation : MonoBehaviour
{
}
