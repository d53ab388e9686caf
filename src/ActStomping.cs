/*
 * Stomp action. Entry records the jump start, cancels any upward speed and drives the avatar down
 * along the ground normal by StompSpeed. Each update moves it through the air and tracks the
 * highest height reached. Leaving into running or sprinting counts as a landing: it plays a snow
 * splash, and for the player a camera shake scaled by the fall, a hard landing sound and
 * splash-radius collision tests.
 */
using UnityEngine;

public class ActStomping : IAction
{	
	float maxDistance;

	public ActStomping(Avatar avatar) : this(avatar,ActionCode.STOMPING)
	{
	}
	
	public ActStomping(Avatar avatar, ActionCode code) : base(avatar, code)
	{
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{		
		flags.jumpFromPosition = avatar.trans.position;
		flags.lastJumpStartButtonPressedTime = avatar.avatarInput.LastJumpPressedTime;
		if(physics.velocity.y > 0f) {
			physics.velocity.y = 0f;
		}
		physics.velocity -= physics.lastChunkBelowHitInfo.hitNormal * avatar.attributes.StompSpeed;
		// maxDistance holds the highest y seen since entry, starting from the entry height.
		maxDistance = avatar.trans.position.y;
		if(avatar.IsPlayer) {
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_STOMP);
			MissionEventFactory.DispatchMissionEvent("actionstomp",1);
		}
	}
	
	public override void GetOut()
	{
		if(stateMahcine.GetNextActionState() == ActionCode.RUNNING || stateMahcine.GetNextActionState() == ActionCode.SPRINTING) {
			if(avatar.IsPlayer) {
				// Fall height divided by 10, clamped to 0..1. A 4-unit drop gives 0.4 and a shake
				// strength of 0.4*0.25 + 0.5 = 0.6.
				float distance = Mathf.Clamp01(((maxDistance - avatar.trans.position.y))/10f);
				MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().ShakeCamera(distance*0.25f + 0.5f,0.5f,true);
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_LAND_HARD);
				((PlayerAvatar)avatar).collisionBroadcaster.TestCollision(PlayerCollisionLayer.NPC, attributes.StompSplashDamageRadius, null);
				((PlayerAvatar)avatar).collisionBroadcaster.TestCollision(PlayerCollisionLayer.Item, attributes.StompSplashDamageRadius, "NPC");
			}
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayMediumSnowSplash(avatar.trans.position + avatar.trans.forward * 2.5f + Vector3.up * 0.5f, true);
		}
	}
	
	public override void Update(float dt)
	{
		physics.MoveAvatarOnAir(dt);
		maxDistance = Mathf.Max(maxDistance, avatar.trans.position.y);
	}
}
