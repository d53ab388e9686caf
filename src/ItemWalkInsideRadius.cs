/*
 * ItemWalkInsideRadius (in progress).
 */
using UnityEngine;

public class ItemWalkInsideRadius : MonoBehaviour
{
}
