/*
 * ItemWeapon (in progress).
 */
using UnityEngine;

public class ItemWeapon : MonoBehaviour
{
}
