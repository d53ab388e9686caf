/// <summary>
/// When activated, and only if a portal collected-coins GUI instance exists, it hides the score,
/// mission and time GUIs and shows that GUI instead.
/// </summary>
public class ItemShowTreasureCaveCoins : ItemActivable
{
    protected override void OnItemActivated()
    {
        if (MonoBehaviorSingletonGUI3D<PortalCollectedCoinsGUI>.Instance != null)
        {
            MonoBehaviorSingletonGUI3D<ScoreGUI>.Instance.Hide();
            MobMissionInGameGUI.Instance.Hide();
            MonoBehaviorSingletonGUI3D<MobTimeGUI>.Instance.Hide();

            MonoBehaviorSingletonGUI3D<PortalCollectedCoinsGUI>.Instance.Show();
        }
    }
}
