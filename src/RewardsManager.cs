/*
 * Holds the configured mystery-box and level-up reward tables, builds Reward objects from them and
 * applies rewards to the player's saved state. Reward.Name resolves display text either from a
 * shop item or from the localization table that Initialize loads. GetRandomMysteryBoxReward and
 * GetBonusReward choose rewards; the AddRewardToInventory overloads turn several kinds of reward
 * data into a call to the (RewardType, count, shopItemId, difficulty) overload, which changes
 * currency, shop inventory or level selection and then saves game data.
 */
using System;
using UnityEngine;
#pragma warning disable 0219,0618,0168

public class RewardsManager : MonoBehaviorSingleton<RewardsManager>
{
    public enum RewardType
    {
        None = -1,
        Skullies = 0,
        Bucks,
        ShopItem,
        ExtraLife,
        Shield,
        BonusCap,
        UnlockDiffLevel,
        NOT_USED_Resurrect,
        SafetySpring,
        Clover,
        Scarf,
        EarlyStart,
    }

    /// <summary>
    /// One reward entry; item-backed types use ItemId to find a shop item, currency types use
    /// Count, and UnlockDiffLevel uses Difficulty.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public RewardType Type;
        public string Locale;
        public string TextId;

        public int ItemId;
        public int Count;
        public DifficultyType Difficulty;
        
        /// <summary>
        /// Placement of the reward's icon; the default rotation tilts it 15 degrees about the x
        /// axis.
        /// </summary>
        public Vector3     IconPos   = Vector3.zero;
        public Vector3     IconScale = Vector3.one;
        public Quaternion  Rotation  = Quaternion.AngleAxis(15f, Vector3.right);

        /// <summary>
        /// Parameterless constructor leaves Type as Skullies, Count and ItemId as 0 and the icon
        /// fields at their defaults.
        /// </summary>
        public Reward()
        {            
        }

        public Reward(RewardType type, string locale, string textId, int count)
        {
            Type = type;
            TextId = textId;
            Locale = locale;
            // -1 marks that no shop item is attached to this count-only reward.
            ItemId = -1;
            Count = count;
        }

        public Reward(RewardType type, string locale, string textId, int itemId, int count)
        {
            Type = type;
            TextId = textId;
            Locale = locale;
            ItemId = itemId;
            Count = count;
        }

        /// <summary>
        /// Difficulty-unlock form: ItemId and Count are both 0, so Name uses the localized text
        /// without a count.
        /// </summary>
        public Reward(RewardType type, string locale, string textId, DifficultyType diffType)
        {
            Type = type;
            TextId = textId;
            Locale = locale;
            ItemId = 0;
            Count = 0;
            Difficulty = diffType;
        }

        public string Name
        {
            get
            {
                string result = string.Empty;
                
                // Item-backed types with no TextId take the name of their shop item; a missing
                // item yields the placeholder text below instead of throwing.
                if ((Type == RewardType.Scarf || Type == RewardType.Clover || Type == RewardType.SafetySpring || Type == RewardType.NOT_USED_Resurrect || Type == RewardType.Shield || Type == RewardType.EarlyStart || Type == RewardType.ShopItem)
                    && (TextId == null || TextId == string.Empty)) // fallback name to the shop item name, if there is a Shop Item
                {
                    ItemInfo item = Shop.Instance.GetItem(ItemId);                    
                    if (item != null)
                    {
                        result = item.Name;
                    }
                    else
                    {                    
                        result = "!ITEM_NOT_FOUND!";
                    }                    
                }
                else
                {
                    // A positive Count is put into the localized format string, so text with a {0}
                    // shows, for example, 1000 for the Skullies reward.
                    if (Count > 0)
                        result = string.Format(GUI3DLocalization.Instance.GetText(Locale, TextId, "!BAD_TEXT!"), Count);
                    else
                        result = GUI3DLocalization.Instance.GetText(Locale, TextId, "!BAD_TEXT!");
                }
                
                return result;
            }
        }   
    }

    public Reward[] MysteryBoxRewards;
    public Reward[] LevelUpRewards;
    
    /// <summary>
    /// Localization table name; Initialize loads it, and every Reward built in this class carries
    /// it.
    /// </summary>
    public string Locale = "Rewards";

    private const int SKULLIES_REWARD = 1000;
    private const string SKULLIES_TEXT_ID = "Skullies";
    private const int SKULLIES_REWARD_AFTER_LEVEL_30 = 7000;

    public int LifeItemId = 111;

    protected override void Initialize()
    {
        GUI3DLocalization.Instance.Load(Locale);
    }

    /// <summary>
    /// Returns null for a missing or empty table; otherwise every entry has the same chance.
    /// </summary>
    public RewardsManager.Reward GetRandomMysteryBoxReward()
    {   
        if (MysteryBoxRewards == null || MysteryBoxRewards.Length == 0)
        {
            return null;
        }
        
        return GetMysteryBoxReward(UnityEngine.Random.Range(0, MysteryBoxRewards.Length));
    }
    
    /// <summary>
    /// Returns the configured entry itself, not a copy, so changes made by a caller persist in
    /// MysteryBoxRewards; any id outside the array gives null. MysteryBoxRewards must not be null
    /// here.
    /// </summary>
    public RewardsManager.Reward GetMysteryBoxReward(int id)
    {   
        if (id >= 0
            && id < MysteryBoxRewards.Length)
        {
            Reward r = MysteryBoxRewards[id];
            
            return r;
        }
        
        return null;
    }

    /// <summary>
    /// Levels are 1-based: level 1 reads LevelUpRewards[0]. Levels beyond the table alternate
    /// between 1000 Skullies on even levels and a random consumable on odd ones.
    /// </summary>
    public RewardsManager.Reward GetBonusReward(int level)
    {
        if (LevelUpRewards != null
            && LevelUpRewards.Length > 0
            && level >= 1 
            && level -1 < LevelUpRewards.Length)
        {
            Reward r = LevelUpRewards[level - 1];
            
            if (r.Type == RewardType.ShopItem)
            {   
                ItemInfo shopItem = Shop.Instance.GetItem(r.ItemId);
                if (shopItem != null)
                {
                    // A shop item the player already owns or has upgraded is swapped for 1000
                    // Skullies; the table entry itself is left unchanged.
                    if (shopItem.Purchased || shopItem.Upgrades > 0)
                    {
                        r = new RewardsManager.Reward(RewardType.Skullies, Locale, SKULLIES_TEXT_ID, SKULLIES_REWARD);
                    }
                }
            }
            
            return r;
        }

        // Also reached for level 0, which gives Skullies; with a 30-entry table, level 32 gives
        // Skullies and level 31 a random consumable.
        if (level % 2 == 0)
        {
            return new RewardsManager.Reward(RewardType.Skullies, Locale, SKULLIES_TEXT_ID, SKULLIES_REWARD);
        }

        Reward randomReward = null;
        // Integer Random.Range excludes 4, so each of the four cases has a one-in-four chance.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                // Null locale and text make Name fall back to the shop item name; these item ids
                // are the same ones AddRewardToInventory uses for each type.
                randomReward = new RewardsManager.Reward(RewardType.Clover, null, null, 205, 1);
                break;
            case 1:
                randomReward = new RewardsManager.Reward(RewardType.Shield, null, null, 200, 1);
                break;
            case 2:
                randomReward = new RewardsManager.Reward(RewardType.EarlyStart, null, null, 201, 1);
                break;
            default:
                randomReward = new RewardsManager.Reward(RewardType.SafetySpring, null, null, 203, 1);
                break;
        }

        return randomReward;
    }

    public static void AddRewardToInventory(Reward reward)
    {
        AddRewardToInventory(reward.Type, reward.Count, reward.ItemId, reward.Difficulty);
    }

    public static void AddRewardToInventory(VersusRewardData reward)
    {
        // Versus rewards never carry a difficulty, so Easy is passed.
        AddRewardToInventory(reward.rewardType, reward.amount, reward.itemId, DifficultyType.Easy);
    }

    public static void AddRewardToInventory(FredMobRewardData mobRewardData)
    {
        AddRewardToInventory(mobRewardData.RewardType, mobRewardData.RewardItemId, mobRewardData.RewardItemCount);
    }

    public static void AddRewardToInventory(FredMobData mobData)
    {
        AddRewardToInventory(mobData.RewardType, mobData.RewardItemId, mobData.RewardItemCount);
    }

    public static void AddRewardToInventory(FredMobRewardType mobRewardType, string mobRewardItemId, int mobRewardItemCount)
    {
        int itemId;
        // A missing or non-numeric item id becomes -1; only the SHOP_ITEM and SCARF cases pass it
        // on.
        if (!Int32.TryParse(mobRewardItemId, out itemId))
        {
            itemId = -1;
        }

        // Mob reward types not listed here add nothing and do not trigger a save.
        switch (mobRewardType)
        {
            case FredMobRewardType.BUCKS:
                AddRewardToInventory(RewardType.Bucks, mobRewardItemCount);
            break;
            case FredMobRewardType.SKULLIES:
                AddRewardToInventory(RewardType.Skullies, mobRewardItemCount);
            break;
            case FredMobRewardType.SHOP_ITEM:
                AddRewardToInventory(RewardType.ShopItem, mobRewardItemCount, itemId);
            break;
            case FredMobRewardType.SHIELD:
                AddRewardToInventory(RewardType.Shield, mobRewardItemCount);
            break;
            case FredMobRewardType.SAFETY_SPRING:
                AddRewardToInventory(RewardType.SafetySpring, mobRewardItemCount);
            break;
            case FredMobRewardType.CLOVER:
                AddRewardToInventory(RewardType.Clover, mobRewardItemCount);
            break;
            case FredMobRewardType.SCARF:
                AddRewardToInventory(RewardType.Scarf, mobRewardItemCount, itemId);
            break;
            case FredMobRewardType.EARLY_START:
                AddRewardToInventory(RewardType.EarlyStart, mobRewardItemCount);
            break;
        }
    }

    /// <summary>
    /// Every path, including types with no case here such as None, ends with a save of the game
    /// data.
    /// </summary>
    public static void AddRewardToInventory(RewardType rewardType, int count, int shopItemId = -1, DifficultyType unlockedDifficulty = DifficultyType.Easy)
    {
        switch (rewardType)
        {
            case RewardType.BonusCap:
                // Sets the bonus cap to count; it is not added to the current value.
                GameData.Instance.SetBonusCap(count);
                break;

            case RewardType.Bucks:
                GameData.Instance.PlayerHardCash += count;
                break;

            case RewardType.ExtraLife:
                AvatarInventory inv = CharHelper.GetAvatar().inventory;
				inv.AddLifeNextSession();
				break;

            case RewardType.Shield:
                // Consumables map to fixed shop item ids and are added count times over.
                Shop.Instance.AddItemToInventory(200, count, true);
                break;

            case RewardType.Clover:
                Shop.Instance.AddItemToInventory(205, count, true);
                break;

            case RewardType.SafetySpring:
                Shop.Instance.AddItemToInventory(203, count, true);
                break;

            case RewardType.EarlyStart:
                Shop.Instance.AddItemToInventory(201, count, true);
                break;

            case RewardType.ShopItem:
            case RewardType.Scarf:
                // Shop items and scarves add one item by shopItemId, ignoring count, and are
                // equipped at once when equippable.
                Shop.Instance.AddItemToInventory(shopItemId, true);
                ItemInfo item = Shop.Instance.GetItem(shopItemId);
                if (item != null && item.Equippable)
                {
                    Shop.Instance.Equip(item);
                }

                break;

            case RewardType.Skullies:
                GameData.Instance.PlayerSoftCash += count;
                break;

            case RewardType.UnlockDiffLevel:
                // Keeps the current location and selects it again with the unlocked difficulty.
                LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, unlockedDifficulty);
                break;
        }

        PlayerAccount.GameData.Save();
    }
}
#pragma warning restore 0219,0618,0168
