/*
 * Lava or acid surfaces, with one shared static list of every initialized instance. Each instance
 * plays its looping sound within a radius set by its own size. Each frame it also finds the
 * instance nearest the player from the list and tints the character toward orange or green as the
 * player gets closer to that one. Touching the surface sets the matching flag on the avatar and
 * darkens the character.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemTrapLava : Item
{
	public const float MAX_FX_LOOP_SOUND_DISTANCE = 300f;
	
	public float lavaDisplacement = 2f;	
	/// <summary>
	/// Shared by all instances. OnInit adds to it, OnReset and OnDestroy remove from it, and Update
	/// drops entries whose transform is gone.
	/// </summary>
	private static List<ItemTrapLava> activeLavaList = new List<ItemTrapLava>();
	
	private float size;
	private PlayerAvatar player;
	
	protected override void OnInit()
	{
		player = CharHelper.GetAvatar();
		DisplaceLavaMaterial();
		activeLavaList.Add(this);
		
		if(collider is BoxCollider)
		{
			BoxCollider box = (BoxCollider)collider;
			Vector3 scale = transform.lossyScale;
			// Size is the diagonal of the box footprint in world units. A 10 × 10 box at scale 2
			// gives √(20² + 20²) ≈ 28.3. Other colliders get 50.
			size = new Vector2(box.size.x * scale.x, box.size.z * scale.z).magnitude;
		}
		else
		{
			size = 50f;
		}
	}
	
	public void OnDestroy()
	{
		activeLavaList.Remove(this);
	}
	
	protected override void OnReset ()
	{
		activeLavaList.Remove(this);
	}

	protected void DisplaceLavaMaterial()
	{
		Renderer[] rs = gameObject.GetComponentsInChildren<Renderer>(true);

		foreach (Renderer r in rs)
		{
			if (r.material.HasProperty("_Height"))
			{
				r.material.SetFloat("_Height", lavaDisplacement);
			}
		}
	}
	
	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		if(deathType == AvatarDeathType.Lava)
		{
			avatar.flags.touchedByLava = true;
		}
		else if(deathType == AvatarDeathType.Acid)
		{
			avatar.flags.touchedByAcid = true;
		}
		
		// The vertical distance from the surface to the ground last hit below the avatar, plus 4,
		// sets where the death camera starts.
		float depth = Mathf.Abs(trans.position.y - avatar.physics.lastChunkBelowHitInfo.hitPoint.y);
		MonoBehaviorSingleton<LightingManager>.Instance.TintCharacter(Color.black, 0.25f);
		avatar.flags.deathCamVerticalInitialDistance = depth + 4f;
	}

    public void Update()
    {
		if(deathType == AvatarDeathType.Lava)
		{
			this.PlayFxLoopIfPlayerClose<SndIdInGame>(SndIdInGame.SND_LAVA_LOOP, size);
		}
		else if(deathType == AvatarDeathType.Acid)
		{
			this.PlayFxLoopIfPlayerClose<SndIdInGame>(SndIdInGame.SND_ACID_LOOP, size);
		}
		
		ItemTrapLava nearestLava = this;
		
		float minDistance = float.PositiveInfinity;
		
		for(int i=activeLavaList.Count - 1; i>=0; i--)
		{
			if(activeLavaList[i].trans)
			{
				float distance = (player.trans.position - activeLavaList[i].trans.position).magnitude;
				if(distance < minDistance)
				{
					minDistance = distance;
					nearestLava = activeLavaList[i];
				}
			}
			else
			{
				activeLavaList.RemoveAt(i);
			}
		}
		if(nearestLava)
		{
			Color tintColor = Color.white;
			if(nearestLava.deathType == AvatarDeathType.Lava)
			{
				tintColor = new Color(1.25f, .7f, .5f);
			}
			else if(nearestLava.deathType == AvatarDeathType.Acid)
			{
				tintColor = new Color(.7f, 1.25f, .5f);
			}
			
			// The blend factor is 1 − distance / (size / 2). For a size of 28.3 at distance 7.07
			// the factor is 0.5. Color.Lerp clamps it, so at half the size or farther the tint is
			// plain white.
			Color tintAmount = Color.Lerp(Color.white, tintColor, 1 - (minDistance/(nearestLava.size * .5f)));
			MonoBehaviorSingleton<LightingManager>.Instance.TintCharacter(tintAmount, 0);
		}
    }
}
