/*
 * Turns an item into a one-shot switch: a hit on one of the activatingColliders records the
 * avatar, marks the item active and calls the OnItemActivated hook. If generatesTriggeredTrapEvent
 * is set and a player caused the activation, a countdown starts, and Update dispatches a
 * "traptriggered" mission event when it runs out.
 */
using UnityEngine;

public class ItemActivable : Item
{
	private const float GENERATE_TRIGGER_TRAP_EVENT_DELAY = 1.0f;

	public Collider[] activatingColliders;

	public bool generatesTriggeredTrapEvent = false;
	/// <summary>
	/// Countdown in seconds; zero or below means no event is pending.
	/// </summary>
	private float generatesTriggeredTrapEventTime = 0.0f;

	protected bool itemActive = false;
    protected Avatar itemActivator = null;
	
	public bool Activated { get { return itemActive; } }
    public Avatar Activator { get { return itemActivator; } }
	
	/// <summary>
	/// Sealed so the countdown is always cleared; subclasses hook in through OnItemActivableReset.
	/// </summary>
	protected sealed override void OnReset()
	{
		generatesTriggeredTrapEventTime = 0.0f;
		OnItemActivableReset();
	}
	
	protected virtual void OnItemActivableReset() {}
    
    protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		// Further hits are ignored until DeactivateItem clears the flag.
		if (!itemActive)
		{
			for (int i = 0; i < activatingColliders.Length; ++i)
			{
				if (collider == activatingColliders[i])
				{
                    itemActivator = avatar;
					ActivateItem();
					if (generatesTriggeredTrapEvent && avatar.IsPlayer)
					{
						generatesTriggeredTrapEventTime = GENERATE_TRIGGER_TRAP_EVENT_DELAY;
					}
					break;
				}
			}
		}
	}
	
	protected void ActivateItem()
	{
		itemActive = true;
		OnItemActivated();
	}

    protected void DeactivateItem()
    {
        itemActive = false;
        itemActivator = null;
    }
	
	protected virtual void OnItemActivated() {}
	
	protected override void OnInit()
	{
		base.OnInit();
		itemActive = false;
        itemActivator = null;
	}
	
	public void Update()
	{
		if (!PauseManager.Pause)
		{
			if (generatesTriggeredTrapEventTime > 0.0f)
			{
				generatesTriggeredTrapEventTime -= Time.deltaTime;
				// If the avatar is not alive when the countdown crosses zero, the event is dropped
				// for good, because the timer is not decremented again.
				if (CharHelper.GetAvatarAlive() && generatesTriggeredTrapEventTime <= 0.0f)
				{
					MissionEventFactory.DispatchMissionEvent("traptriggered", 1);
				}
			}
		}
		// Runs even while paused.
		OnItemActivableUpdate();
	}
	
	protected virtual void OnItemActivableUpdate() {}
}
