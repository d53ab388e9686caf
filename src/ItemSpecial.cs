/*
 * Item shown in the editor as a solid magenta sphere of radius 1 when selected.
 */
using UnityEngine;

public class ItemSpecial : Item
{
	public override void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawSphere(transform.position, 1.0f);
	}
}
