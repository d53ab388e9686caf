/* The consumables an avatar carries: lives, shields, safety springs, clovers, early starts and
 * resurrects. The base holds none; PlayerInventory keeps the player's. */
using UnityEngine;

public class AvatarInventory : MonoBehaviour
{
	public virtual int GetShields()
	{
		return 0;
	}

	public virtual void ConsumeShield()
	{
	}

	public virtual void AddShield()
	{
	}

	public virtual int GetSafetySprings()
	{
		return 0;
	}

	public virtual void ConsumeSafetySpring()
	{
	}

	public virtual int GetLuckyBreakClovers()
	{
		return 0;
	}

	public virtual void ConsumeLuckyBreakClover()
	{
	}

	public virtual int GetEarlyStarts()
	{
		return 0;
	}

	public virtual void ConsumeEarlyStart()
	{
	}

	public virtual int GetMaxLives()
	{
		return 0;
	}

	public virtual int GetLives()
	{
		return 0;
	}

	public virtual void ConsumeLife()
	{
	}

	public virtual void AddLife()
	{
	}

	public virtual void AddLifeNextSession()
	{
	}

	public virtual int GetResurrectCost()
	{
		return 0;
	}

	public virtual void ConsumeResurrect()
	{
	}

	public virtual void Reset()
	{
	}
}
