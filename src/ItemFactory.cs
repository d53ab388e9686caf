/*
 * ItemFactory (in progress).
 */
using UnityEngine;

public class ItemFactory : MonoBehaviorSingleton<ItemFactory>
{
}
