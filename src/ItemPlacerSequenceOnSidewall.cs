/*
 * ItemPlacerSequenceOnSidewall (in progress).
 */
using UnityEngine;

public class ItemPlacerSequenceOnSidewall : MonoBehaviour
{
}
