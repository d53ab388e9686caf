/*
 * The level-up rewards as the scenes hand them to RewardsManager (LevelUpRewards, one a level from
 * level 1 on): the difficulties unlock at levels 5 (Normal), 10 (Hard) and 20 (Nightmare); the
 * even levels give skullies and the odd ones a consumable of the shop. Past the list,
 * RewardsManager gives its own. Bonus builds the LevelUp panel's LevelUpBonus: the reward's name,
 * the bonus cap's text and one model a kind of reward.
 */
using UnityEngine;
using Type = RewardsManager.RewardType;

namespace Scenes
{
	public static class LevelUpRewards
	{
		public static RewardsManager.Reward[] List()
		{
			int[] consumables = { 205, 200, 201, 203 };
			RewardsManager.Reward[] rewards = new RewardsManager.Reward[20];
			for (int i = 0; i < rewards.Length; i++)
			{
				int level = i + 1;
				rewards[i] = level % 2 == 0
					? new RewardsManager.Reward(Type.Skullies, "Rewards", "Skullies", 1000)
					: new RewardsManager.Reward(Type.ShopItem, null, null, consumables[i / 2 % consumables.Length], 1);
			}
			rewards[4] = new RewardsManager.Reward(Type.UnlockDiffLevel, "Rewards", "Normal", DifficultyType.Normal);
			rewards[9] = new RewardsManager.Reward(Type.UnlockDiffLevel, "Rewards", "Hard", DifficultyType.Hard);
			rewards[19] = new RewardsManager.Reward(Type.UnlockDiffLevel, "Rewards", "Nightmare", DifficultyType.Nightmare);
			return rewards;
		}

		public static void Bonus(Transform panel)
		{
			LevelUpBonus bonus = panel.gameObject.AddComponent<LevelUpBonus>();
			bonus.Name = SceneParts.Text(panel, "RewardName", string.Empty, new Vector3(0f, -100f, 0f));
			bonus.BonusCapText = SceneParts.Text(panel, "BonusCap", string.Empty, new Vector3(150f, -20f, 0f));
			bonus.ModelContainer = CharacterPrefabs.Part("Models", panel);
			Type[] types = { Type.Skullies, Type.Bucks, Type.ShopItem, Type.ExtraLife, Type.Shield, Type.BonusCap, Type.SafetySpring, Type.Clover, Type.Scarf, Type.EarlyStart };
			bonus.Items = new LevelUpBonus.Reward[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				bonus.Items[i] = new LevelUpBonus.Reward();
				bonus.Items[i].Type = types[i];
				bonus.Items[i].Item = InGameHud.Obj(panel, types[i] + "Icon", 0f, -20f, 128f, 128f);
				bonus.Items[i].ItemMesh = CharacterPrefabs.MeshPart(types[i].ToString(), bonus.ModelContainer.transform).gameObject;
			}
		}
	}
}
