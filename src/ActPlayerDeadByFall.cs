/*
 * Fall-into-abyss death that a safety spring can cancel.
 */
using UnityEngine;
public class ActPlayerDeadByFall : ActPlayerDead
{
	public ActPlayerDeadByFall (Avatar avatar) : base (avatar,ActionCode.DEAD_BY_FALL) {

	}

	public override void GetIn (params object [] list)
	{
		flags.deathType = AvatarDeathType.FallIntoAbyss;
		// With a spring available the base death is skipped entirely: no ragdoll, no life lost,
		// Update does nothing, and GetOut only clears useSafetySpring.
		if (inventory.GetSafetySprings() > 0 && avatar.CanUseSafetySprings()) {
			flags.deadTime = 0;
		    flags.useSafetySpring = true;
		} else {
			base.GetIn(list);
		}
	}
	
	public override void GetOut ()
	{	
		if (flags.useSafetySpring) {
	        flags.useSafetySpring = false;
		} else {
			base.GetOut();
		}
	}		
	
	public override void Update (float dt)
	{
		if (!flags.useSafetySpring) {
			base.Update(dt);
		}
	}
}
