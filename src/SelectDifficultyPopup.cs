/*
 * Fills the difficulty popup with a hint about the next difficulty unlock. All fields are cleared
 * on enable, then the first UnlockDiffLevel bonus reward above the current level, up to level 49,
 * is shown.
 */
using UnityEngine;

public class SelectDifficultyPopup : MonoBehaviour
{
    public GUI3DText LevelUnlockText;
    public GUI3DText LevelNum;
    public GUI3DObject LevelStar;

    void OnEnable()
    {
        if (LevelUnlockText != null)
        {
            LevelUnlockText.Text = string.Empty;
        }
        if (LevelNum != null)
        {
            LevelNum.Text = string.Empty;
        }
        if (LevelStar != null)
        {
            LevelStar.SetVisible(false);
        }

        // For example, at level 7 with a Hard unlock at level 12, the text becomes
        // HardLevelUnlock, the star shows and LevelNum shows 12. Without such a reward, everything
        // stays empty.
        int currentLevel = LevelUpManager.Instance.CurrentLevel;
        for (int i = currentLevel + 1; i < 50; i++)
        {
            RewardsManager.Reward reward = RewardsManager.Instance.GetBonusReward(i);
            if (reward != null && reward.Type == RewardsManager.RewardType.UnlockDiffLevel)
            {
                // LevelUnlockText and LevelNum must be assigned once a reward is found. Any other
                // difficulty leaves the text empty, but the star and number are still set.
                switch (reward.Difficulty)
                {
                    case DifficultyType.Normal: LevelUnlockText.Text = GUI3DLocalization.Instance.GetText("Popups", "NormalLevelUnlock", "!BAD_TEXT!"); break;
                    case DifficultyType.Hard: LevelUnlockText.Text = GUI3DLocalization.Instance.GetText("Popups", "HardLevelUnlock", "!BAD_TEXT!"); break;
                    case DifficultyType.Nightmare: LevelUnlockText.Text = GUI3DLocalization.Instance.GetText("Popups", "NightmareLevelUnlock", "!BAD_TEXT!"); break;
                }
                if (LevelStar != null)
                {
                    LevelStar.SetVisible(true);
                }
                LevelNum.Number = i;
                break;
            }
        }

    }
}
