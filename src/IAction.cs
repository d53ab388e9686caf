/*
 * Abstract base for avatar states. The constructor caches the avatar's flags, attributes, physics,
 * state machine and inventory so subclasses use them directly. Subclasses supply the entry check,
 * entry with optional arguments, exit and per-frame update. instantAction stays false unless a
 * subclass sets it.
 */
using UnityEngine;

public abstract class IAction
{
	protected ActionCode		stateName;
    protected bool              instantAction;

    protected Avatar            avatar;
    protected AvatarFlags       flags;
    protected AvatarAttributes  attributes;
    protected AvatarPhysics     physics;
    protected AvatarStateMachine stateMahcine;
    protected AvatarInventory    inventory;

    public abstract bool CanGetIn();
    public abstract void GetIn(params object[] list);
    public abstract void GetOut();
    public abstract void Update(float dt);

    public IAction(Avatar avatar, ActionCode stateName)
{
        this.stateName      = stateName;
        this.avatar         = avatar;
        flags               = avatar.flags;
        attributes          = avatar.attributes;
        physics             = avatar.physics;
        stateMahcine        = avatar.avatarStateMachine;
        inventory           = avatar.inventory;
	}

	public ActionCode GetState()
	{
		return stateName;
	}

    public bool IsInstantAction()
    {
        return instantAction;
    }
}
