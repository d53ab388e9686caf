/*
 * The reward of a mob as the backend confirms it for a finished mob: the reward's type, the shop
 * item (or scarf) id as text and the count. It is read from the same fields a mob's own data uses
 * for its reward: "rewardType" (the type's name or number), "rewardItemId" and "rewardItemCount".
 */
using System.Collections;

public class FredMobRewardData
{
	public const string KEY_REWARD_TYPE = "rewardType";
	public const string KEY_REWARD_ITEM_ID = "rewardItemId";
	public const string KEY_REWARD_ITEM_COUNT = "rewardItemCount";

	public FredMobRewardType RewardType;
	public string RewardItemId;
	public int RewardItemCount;

	public FredMobRewardData(Hashtable table)
	{
		RewardType = FredMobData.ReadEnum<FredMobRewardType>(table, KEY_REWARD_TYPE, FredMobRewardType.NONE);
		RewardItemId = FredMobData.ReadString(table, KEY_REWARD_ITEM_ID, string.Empty);
		RewardItemCount = FredMobData.ReadInt(table, KEY_REWARD_ITEM_COUNT, 0);
	}
}
