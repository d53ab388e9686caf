/*
 * Supplies the player's consumable counts, lives and resurrect cost. Consumable counts come from
 * shop items that are looked up by numeric id, cached, and gated by whether the current game mode
 * allows consumables. Mob mode overrides some results: a finished mob reports effectively
 * unlimited shields and no safety springs, and a mob's MaxDeaths replaces maxLives. Reset refills
 * lives from the maximum plus any bonus queued for the next session.
 */
using GUIStructs;

public class PlayerInventory : AvatarInventory
{ 
	public int maxLives = 1;
	public int lives = 0; //current
	/// <summary>
	/// Bonus lives added by AddLifeNextSession; Reset adds them to lives once and then sets this
	/// back to zero.
	/// </summary>
	public int livesNextSession = 0; // +1 next run too.

	// increasing resurrect cost
	public int MinResurrectCost = 1;
	/// <summary>
	/// Upper bound for the doubling in GetResurrectCost.
	/// </summary>
	public int MaxResurrectCost = 32;

	// consumable shortcuts
	private ItemInfo shieldItem = null;
	private ItemInfo safetySpringItem = null;
	private ItemInfo cloverItem = null;
	private ItemInfo earlyStartItem = null;

	//=========
	// GENERIC PLAYER FUNCTIONS APPLY TO TONS OF THINGS
	//=========
    private int Shields
    {
        get
        {
            int shieldCount = 0; 
            // Zero while the shop item can't be found.
            if (GetItemShield() != null)
                shieldCount = GetItemShield().Count;

            return shieldCount;
        }
    }

	public override int GetShields() 
	{ 
        // This check runs before AllowConsumables, so a finished mob reports 999 shields even when
        // consumables are turned off.
        if(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished)return 999;
		if(!GameModeManager.AllowConsumables()) return 0;
		// On the first play, a player with no shields still gets one; ConsumeShield makes the same
		// test, so using that shield leaves the shop stock untouched.
		if(ConfigParams.Instance.PlaysCount==1 && Shields == 0) return 1;
		return Shields;
	}

	public override void ConsumeShield()
	{
		if(!GameModeManager.AllowConsumables()) return;
		if(ConfigParams.Instance.PlaysCount==1 && Shields == 0) return;
		MonoBehaviorSingletonCreate<Shop>.Instance.ConsumeItem(200);
	}

	private ItemInfo GetItemShield()
	{
		// The item is cached after the first successful lookup; while Shop has no instance, this
		// returns null and the lookup is tried again on the next call.
		if (shieldItem == null && MonoBehaviorSingletonCreate<Shop>.Instance != null)
			shieldItem = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(200);

		return shieldItem;
	}
    
    private int SafetySprings
    {
        get
        {
            int SafetySpringCount = 0;
            if (GetItemSafetySpring() != null)
                SafetySpringCount = GetItemSafetySpring().Count;

            return SafetySpringCount;
        }
    }

	public override int GetSafetySprings() {

        // A finished mob hides safety springs entirely, before the consumables check.
        if(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished)
            return 0;

        if(!GameModeManager.AllowConsumables()) return 0;

        return SafetySprings;
    }

	public override void ConsumeSafetySpring() 
	{ 	if(!GameModeManager.AllowConsumables()) return;
		MonoBehaviorSingletonCreate<Shop>.Instance.ConsumeItem(203);
	}

    private ItemInfo GetItemSafetySpring()
    {
        if (safetySpringItem == null && MonoBehaviorSingletonCreate<Shop>.Instance != null)
            safetySpringItem = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(203);

        return safetySpringItem;
    }

    // ------ LUCKY BREAK CLOVERS --------------

    private int LuckyBreakClovers
    {
        get
        {
            int LuckyBreakCloverCount = 0;
            if (GetItemClover() != null)
            	LuckyBreakCloverCount = GetItemClover().Count;

            return LuckyBreakCloverCount;
        }
    }

	public override int GetLuckyBreakClovers() 
	{ 	if(!GameModeManager.AllowConsumables()) return 0;
		return LuckyBreakClovers; 
	}

	public override void ConsumeLuckyBreakClover() 
	{ 	if(!GameModeManager.AllowConsumables()) return;
		MonoBehaviorSingletonCreate<Shop>.Instance.ConsumeItem(205);
	}

    private ItemInfo GetItemClover()
    {
        if (cloverItem == null && MonoBehaviorSingletonCreate<Shop>.Instance != null)
            cloverItem = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(205);

        return cloverItem;
    }

    // ------ EARLY START --------------

    private int EarlyStarts
    {
        get
        {
            int earlyStartCount = 0;
            if (GetItemEarlyStart() != null)
                earlyStartCount = GetItemEarlyStart().Count;

            return earlyStartCount;
        }
    }

	public override int GetEarlyStarts() 
	{ 	if(!GameModeManager.AllowConsumables()) return 0;
		return EarlyStarts; 
	}

	public override void ConsumeEarlyStart() 
	{ 	if(!GameModeManager.AllowConsumables()) return;
		MonoBehaviorSingletonCreate<Shop>.Instance.ConsumeItem(201);
	}

    private ItemInfo GetItemEarlyStart()
    {
        if (earlyStartItem == null && MonoBehaviorSingletonCreate<Shop>.Instance != null)
            earlyStartItem = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(201);

        return earlyStartItem;
    }

	// used by EOR
	public override void AddShield() 
	{ 	if(!GameModeManager.AllowConsumables()) return;

		// Adds one of item 200, the same id that ConsumeShield uses, to the shop inventory.
		MonoBehaviorSingletonCreate<Shop>.Instance.AddItemToInventory(200,1,true);
	}


	//=========
	// LIVES
	//============
	public override int GetMaxLives() 
	{ 		// MOB MODE
        // A positive MaxDeaths on the current mob replaces maxLives; zero or less falls back to
        // it.
        if(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.MaxDeaths > 0)
            return MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.MaxDeaths;

		return maxLives; 
	}

	public override int GetLives() 
	{ 	return lives; }

	public override void ConsumeLife()
	{
		lives--;
		// Clamped so that extra consumes never leave lives negative.
		if(lives<0) lives = 0;
	}
	public override void AddLife() 
	{ 	lives++; }

	public override void AddLifeNextSession() 
	{ 	livesNextSession++; }


	//========
	// RESURRECT
	//=============

	public override int GetResurrectCost()
	{
        // Doubles once per used resurrect and stops once the cap is reached: with Min 1, Max 32
        // and 3 used, the cost is 8; with 10 used, the loop stops at 32 after five doublings.
        int resurrectCost = MinResurrectCost;
        for(int i = 0; i < CharHelper.GetAvatarFlags().numberOfUsedResurrects; i++)
        {
            resurrectCost *= 2;
            if (resurrectCost >= MaxResurrectCost) break;
        }
        // The clamp catches an overshoot: with Min 3 and Max 32, the doubling runs 3, 6, 12, 24,
        // 48, and 48 is cut to 32.
        if (resurrectCost <= MinResurrectCost)
            resurrectCost = MinResurrectCost;
        else if (resurrectCost > MaxResurrectCost)
            resurrectCost = MaxResurrectCost;
                
		return resurrectCost;
	}

	public override void ConsumeResurrect()
	{
		int val = GetResurrectCost();
		// Charges the cost as computed now; this method leaves numberOfUsedResurrects as it is, so
		// two calls in a row charge the same amount.
		PlayerAccount.GameData.PlayerHardCash = (PlayerAccount.GameData.PlayerHardCash - val);
	}


	public override void Reset()
	{
		// With maxLives 1 and livesNextSession 2, lives becomes 3 and the bonus is cleared, so it
		// applies to only one Reset.
		lives = (GetMaxLives() + livesNextSession);
		livesNextSession = 0;
	}



}
