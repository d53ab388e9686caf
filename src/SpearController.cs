/*
 * SpearController (in progress).
 */
using UnityEngine;

public class SpearController : MonoBehaviour
{
}
