/*
 * ItemIds (in progress).
 */
using UnityEngine;

public class ItemIds
{
}
