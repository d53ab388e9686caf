/*
 * Pooled item that, when the player's avatar hits it, hands its duration, multipliers, reorient
 * flag and rotation to the avatar's flags.
 */
using UnityEngine;

public class ItemAccelerator : Item
{
	public bool reorientAvatar = false;
	
	/// <summary>
	/// Set by design
	/// </summary>
	public float duration = 5.0f;	
	public float velocityMultiplier = 2.0f;	
	public float accelerationMultiplier = 2.0f;
	public float gravityMultiplier = 1.0f;
	
	public MeshRenderer cubeRenderer;
	
	protected override void OnInit()
	{
		// The scale is reset before Item.Init computes bounds, and the cube renderer is hidden.
		transform.localScale = Vector3.one;
		if(cubeRenderer)
		{
			cubeRenderer.enabled = false;
		}
	}
	
	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		if(avatar is PlayerAvatar)
		{
			avatar.flags.AcceleratorHit(this.duration, this.velocityMultiplier, this.accelerationMultiplier, this.gravityMultiplier, this.reorientAvatar, this.transform.rotation);
		}
	}
}
