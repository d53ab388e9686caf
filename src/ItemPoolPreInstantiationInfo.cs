/*
 * ItemPoolPreInstantiationInfo (in progress).
 */
using UnityEngine;

public class ItemPoolPreInstantiationInfo
{
}
