/*
 * Tracks the player's adrenaline meter in flags.adrenaline and turns it into a level: every 100
 * points adds one level, up to MaxLevel. The owner is expected to call UpdateAdrenaline once per
 * frame. Each live frame it first checks for a near miss; if there is none, it rewards fast
 * running; if the player is not running fast, it drains the meter once the cooldown set by
 * ResetCooldown has run out. Per-frame changes and bonuses go through ModifyAdrenaline, which
 * clamps the value and gives level-up feedback. A near miss is found by remembering which objects
 * on physics layer 15 were inside a sphere around the player and noticing when one leaves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAvatarAdrenaline : MonoBehaviour
{
	public const int MIN_ADRENALINE_LEVEL = 2;
	public const int MAX_ADRENALINE_LEVEL = 30;
	public const int ADRENALINE_PER_LEVEL = 100;

	public int MaxLevel
	{
		get
		{
			// The account level is clamped to 2..30, so account level 1 gives 2 and level 45 gives
			// 30.
			return Mathf.Clamp(PlayerAccount.GameData.Level, MIN_ADRENALINE_LEVEL,
				MAX_ADRENALINE_LEVEL);
		}
	}

	public System.Action<float> SpeedEvent;
	public System.Action<float> NearMissEvent;
	public System.Action<float> BonusEvent;

	public float decreaseStartTime = 1f;
	public float decreaseRate = 5f;			// points per second
	/// <summary>
	/// Added to decreaseRate once for each adrenaline level above 1 when the meter drains.
	/// </summary>
	public float decreateRateIncreasePerLevel = 10f;
	public float sprintIncreaseRate = 25f;

	public float nearMissRadius = 4f;

	[HideInInspector]
	public Avatar player;
	[HideInInspector]
	public AvatarPhysics physics;
	[HideInInspector]
	public AvatarAttributes attributes;
	[HideInInspector]
	public AvatarFlags flags;

	/// <summary>
	/// Counts down every live frame, and draining starts only once it reaches zero; ResetCooldown
	/// sets it back to decreaseStartTime.
	/// </summary>
	float sprintIncreaseTimeout = 0;
	float lastAdrenalineLevelTime = 0f;

	/// <summary>
	/// Objects seen inside the near-miss sphere on earlier frames that have not yet left it.
	/// </summary>
	List<Item> lastTrapsHit = new List<Item>();
	List<Collider> lastCollidersHit = new List<Collider>();

	/// <summary>
	/// Rebuilt on each NearMiss call with this frame's contents and kept as fields so the lists are
	/// reused.
	/// </summary>
	List<Item> newTrapsHit = new List<Item>();
	List<Collider> newCollidersHit = new List<Collider>();

	public void UpdateAdrenaline()
	{
		if(player.Alive)
		{
			sprintIncreaseTimeout -= Time.deltaTime;

			Item trapNearMiss;
			string tag;

			// A near miss takes priority, so speed gain and draining are both skipped on that
			// frame.
			if(NearMiss(out trapNearMiss, out tag))
			{
				ModifyAdrenaline(MonoBehaviorSingleton<DifficultyParameters>.Instance.
					GetParametersByDifficulty().adrNearMiss);

				ResetCooldown();

				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_ADRENALINE_NEAR_MISS);

				if(NearMissEvent != null)
					NearMissEvent(flags.adrenaline);

				MissionEventFactory.DispatchNearMissEvent(trapNearMiss, tag);
			}
			else
			{
				float speed = physics.GetSpeedXZ();

				// Gains when sprinting at no more than 1 below the average speed, or when going
				// above 95% of the maximum sprint speed even without sprinting.
				if((player.Sprinting && speed > (physics.GetAverageSpeed() - 1)) ||
					(speed > (attributes.MaxSpeedSprinting * 0.95f)))
				{
					ModifyAdrenaline(sprintIncreaseRate * Time.deltaTime);
					ResetCooldown();

					if(SpeedEvent != null)
						SpeedEvent(flags.adrenaline);
				}
				else if(sprintIncreaseTimeout <= 0f)
				{
					// With the defaults at level 3 the drain is 5 + 10 * 2 = 25 points per second.
					ModifyAdrenaline(-(decreaseRate + (decreateRateIncreasePerLevel * (GetLevel() - 1))) *
						Time.deltaTime);
				}
			}

			flags.adrenalineTime += Time.deltaTime;
			flags.adrenalineTimePartial += Time.deltaTime;

			// Dispatches once more than one second of partial time has built up.
			if(flags.adrenalineTimePartial > 1)
				flags.DispatchAdrenalineTimeEvent();
		}
	}

	void ModifyAdrenaline(float delta)
	{
		int oldLevel = GetLevel();

		// Clamped to 0..GetMaxAdrenaline, so bonuses can never push the level past MaxLevel.
		flags.adrenaline = Mathf.Clamp(flags.adrenaline + delta, 0, GetMaxAdrenaline());

		int level = GetLevel();
		
		// Only a rise in level gives feedback, and the sound is not restarted while it is already
		// playing; dropping a level is silent.
		if(level > oldLevel)
		{
			if(!MonoBehaviorSingleton<SoundManager>.Instance.
				IsPlayingFx(SndIdInGame.SND_ADRENALINE_UP))
			{
				MonoBehaviorSingleton<SoundManager>.Instance.
					PlayFx(SndIdInGame.SND_ADRENALINE_UP);
			}

			MissionEventFactory.DispatchMissionEvent("reachedadrenalinemultiplier", level);
		}
	}

	public void AddBonus(float bonus)
	{
		ModifyAdrenaline(bonus);

		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_ADRENALINE_BONUS);

		if(BonusEvent != null)
			BonusEvent(flags.adrenaline);
	}

	public void ResetCooldown()
	{
		sprintIncreaseTimeout = decreaseStartTime;
	}

	bool NearMiss(out Item nearMissItem, out string nearMissTag)
	{
		nearMissItem = null;
		nearMissTag = string.Empty;
		
		// While on a snowball or after hitting a wall, all tracked objects are forgotten, so
		// nothing that leaves the sphere during these states counts later.
		if((player.ActiveVehicleType == VehicleType.Snowball) ||
			(player.avatarStateMachine.GetCurrentState() == ActionCode.HIT_WALL))
		{
			lastCollidersHit.Clear();
			lastTrapsHit.Clear();
			return false;
		}
		
		newTrapsHit.Clear();
		newCollidersHit.Clear();
		
		// OverlapSphere is only called when CheckSphere finds something on layer 15.
		if(Physics.CheckSphere(player.trans.position, nearMissRadius, 1 << 15))
		{
			Collider[] collidersInside = Physics.OverlapSphere(player.trans.position, nearMissRadius, 1 << 15);
			
			for(int i = 0 ; i < collidersInside.Length ; ++i)
			{
				// Looks for Item on the collider first and then on its parent; colliders without
				// one are tracked separately by collider.
				Item item = collidersInside[i].GetComponent<Item>();
				
				if(!item && collidersInside[i].transform.parent)
					item = collidersInside[i].transform.parent.GetComponent<Item>();
				
				if(item)
					newTrapsHit.Add(item);
				else
					newCollidersHit.Add(collidersInside[i]);
			}
		}
		
		for(int i = 0 ; i < newTrapsHit.Count ; ++i)
		{
			if(!lastTrapsHit.Contains(newTrapsHit[i]))
				lastTrapsHit.Add(newTrapsHit[i]);
		}
		
		for(int i = 0 ; i < newCollidersHit.Count ; ++i)
		{
			if(!lastCollidersHit.Contains(newCollidersHit[i]))
				lastCollidersHit.Add(newCollidersHit[i]);
		}
		
		bool nearMiss = false;
		
		// Runs in reverse so RemoveAt does not skip entries. An object that has left counts only
		// if its GameObject is still active; a deactivated one is simply dropped.
		for(int i = lastTrapsHit.Count - 1 ; i >= 0 ; --i)
		{
			if(!newTrapsHit.Contains(lastTrapsHit[i]))
			{
				if(lastTrapsHit[i].gameObject.activeSelf)
				{
					nearMissItem = lastTrapsHit[i];
					nearMissTag = lastTrapsHit[i].tag;
					nearMiss = true;
				}
				
				lastTrapsHit.RemoveAt(i);
			}
		}
		
		// This runs after the trap pass, so when both find a miss, the collider's tag wins and the
		// item is null.
		for(int i = lastCollidersHit.Count - 1 ; i >= 0 ; --i)
		{
			if(!newCollidersHit.Contains(lastCollidersHit[i]))
			{
				if(lastCollidersHit[i].gameObject.activeSelf)
				{
					nearMissItem = null;
					nearMissTag = lastCollidersHit[i].tag;
					nearMiss = true;
				}
				
				lastCollidersHit.RemoveAt(i);
			}
		}
		
		return nearMiss;
	}

	/// <summary>
	/// Jumps straight to the maximum without ModifyAdrenaline, but repeats its level-up feedback
	/// and then fires SpeedEvent.
	/// </summary>
	public void SetMaxAdrenaline()
	{
		int oldLevel = GetLevel();

		flags.adrenaline = GetMaxAdrenaline();

		int level = GetLevel();

		if(level > oldLevel)
		{
			if(!MonoBehaviorSingleton<SoundManager>.Instance.
				IsPlayingFx(SndIdInGame.SND_ADRENALINE_UP))
			{
				MonoBehaviorSingleton<SoundManager>.Instance.
					PlayFx(SndIdInGame.SND_ADRENALINE_UP);
			}

			MissionEventFactory.DispatchMissionEvent("reachedadrenalinemultiplier", level);
		}

		if(SpeedEvent != null)
			SpeedEvent(flags.adrenaline);
	}

	public int GetLevel()
	{
		int adrenaline = (int)flags.adrenaline;
		// For example, 250 points gives 250 / 100 + 1 = 3, capped at MaxLevel.
		return Mathf.Min(adrenaline / ADRENALINE_PER_LEVEL + 1, MaxLevel);
	}

	public int GetAdrenaline()
	{
		// Progress within the current level: 250 points gives 50.
		return (int)flags.adrenaline % ADRENALINE_PER_LEVEL;
	}

	public static float GetRequiredAdrenalineForLevel(int level)
	{
		if(level <= 1)
			return 0f;

		// Level 3 needs (3 - 1) * 100 = 200 points.
		return (level - 1) * ADRENALINE_PER_LEVEL;
	}

	public float GetMaxAdrenaline()
	{
		// The start of the top level plus 99, so MaxLevel 30 gives 2999 and the meter never
		// reaches the next 100 boundary.
		return (MaxLevel - 1) * ADRENALINE_PER_LEVEL + 99;
	}

	public void Reset()
	{
		// flags may not be assigned yet, so only the meter reset is guarded.
		if(flags)
			flags.adrenaline = 0;

		lastTrapsHit.Clear();
		lastCollidersHit.Clear();
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, nearMissRadius);
	}
}
