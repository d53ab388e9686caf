/*
 * Item that only exposes a model reference, with no behaviour of its own.
 */
using UnityEngine;

public class ItemShakeable : Item
{
	public GameObject model;
}
