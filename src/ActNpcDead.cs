/*
 * NPC death state: GetIn chooses ragdoll or explosion effects by death type, and Update reports
 * the NPC to NpcManager once, after DEAD_TIME seconds.
 */
using UnityEngine;
public class ActNpcDead : IAction
{
	const float DEAD_TIME = 3f;
	
	float time;
	bool deadTimeExpired;
	NpcAvatar npc;
	
	public ActNpcDead (Avatar avatar) : base (avatar, ActionCode.DEAD) {
		npc=(NpcAvatar)avatar;
	}

	public override bool CanGetIn ()
	{
		return true;
	}

	public override void GetIn (params object [] list)
	{
		switch (flags.deathType) {
		case AvatarDeathType.KilledByPlayerHit:
			npc.EnableRagdoll();
			break;
		case AvatarDeathType.KilledByPlayerSmash:
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayBloodExplosionWithoutSplat(avatar.trans.position);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_EXPLODE);
			// Smash deaths start the timer at DEAD_TIME, so the report fires on the first Update.
			time = DEAD_TIME;
			break;
		default:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_BLUNT_IMPACT, avatar.trans.position);
			npc.EnableRagdoll();
			break;
		}
	}
	
	public override void GetOut ()
	{
		// Timer and report flag are cleared on exit; GetIn sets the timer only for smash deaths.
		time = 0;
		deadTimeExpired = false;
	}
	
	public override void Update (float dt)
	{
		time += dt;
		if (time > DEAD_TIME && !deadTimeExpired) {
			deadTimeExpired = true;
			MonoBehaviorSingleton<NpcManager>.Instance.OnNpcDied(npc);
		}		
	}
}
