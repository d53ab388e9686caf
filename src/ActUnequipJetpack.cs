/// <summary>
/// Instant action whose entry only unequips the avatar's jetpack. It can always be entered and does
/// nothing on exit or update.
/// </summary>
public class ActUnequipJetpack : IAction
{
    public ActUnequipJetpack(Avatar avatar) : base(avatar, ActionCode.UNEQUIP_JETPACK)
    {
        instantAction  = true;
    }

    public override bool CanGetIn()
    {
        return true;
    }

    public override void GetIn(params object[] list)
    {
        avatar.UnequipJetpack();
    }

    public override void GetOut()
    {
    }

    public override void Update(float dt)
    {
    }
}
