/*
 * ItemPlacerManager (in progress).
 */
using UnityEngine;

public class ItemPlacerManager : MonoBehaviorSingleton<ItemPlacerManager>
{
}
