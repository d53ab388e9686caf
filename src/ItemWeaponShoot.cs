/*
 * ItemWeaponShoot (in progress).
 */
using UnityEngine;

public class ItemWeaponShoot : MonoBehaviour
{
}
