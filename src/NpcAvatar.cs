/*
 * Extends Avatar for non-player characters that run along the same path as the player. While both
 * are alive, each update compares their absolute path distances to lower the NPC's speed cap when
 * it is far ahead. The same update plays a random idle sound on a timer and dispatches a mission
 * event once when the NPC falls behind. EnableRagdoll turns the model into a physics body with a
 * collider and rigidbody, and a reset removes them, restores the transform and character
 * controller and clears the behind flag.
 */
using UnityEngine;

public class NpcAvatar : Avatar {
    public NpcType npcType;
    public float minTimeBetweenIdleSounds = 4;
    public float maxTimeBetweenIdleSounds = 8;

    private float nextIdleSound;

    /// <summary>
    /// Set when the behind event is sent, so the event fires once per reset.
    /// </summary>
    private bool dispatchedNpcBehindEvent = false;

    public override void Initialize(){
        base.Initialize();
        // First idle sound comes after a random delay between the min and max times.
        nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
    }

    protected override void OnReset(bool newGame){
        DisableRagdoll();
        physics.UpdateLastChunkBelowInfo();
        dispatchedNpcBehindEvent = false;
    }

    public void EnableRagdoll(){
        physics.DisableCharController();
        if(!avatarGameObject.collider){
            SphereCollider col = avatarGameObject.AddComponent<SphereCollider>();
            col.center = new Vector3(0, 0.2f, 0);
            col.radius = 1;
        }
        if(!avatarGameObject.rigidbody){
            avatarGameObject.AddComponent<Rigidbody>();
        }
        avatarGameObject.rigidbody.velocity = physics.velocity * 1.5f;
        // Caps the body's spin at 40 radians per second.
        avatarGameObject.rigidbody.SetMaxAngularVelocity(40);

        avatarAnimation.EnterDeadState();

        // Moves the object to Unity's Default layer while it is a ragdoll, and DisableRagdoll puts
        // it back on layer 16.
        gameObject.layer = 0;
    }

    private void DisableRagdoll(){
        if(avatarGameObject.collider){
            Destroy(avatarGameObject.collider);
        }
        if(avatarGameObject.rigidbody){
            Destroy(avatarGameObject.rigidbody);
        }

        ResetAvatarTransform();
        physics.EnableCharController();

        avatarAnimation.ExitDeadState();

        gameObject.layer = 16;
    }

    protected override void OnUpdate(){
        if (PauseManager.Pause) {
            return;
        }
        PlayerAvatar player = CharHelper.GetAvatar();
        if (Alive && player && player.Alive) {
            // Positive when the NPC is ahead of the player along the path, negative when it is
            // behind.
            float distanceBehindPlayer = physics.lastChunkBelowHitInfo.pathDistanceAbsolute - player.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
            if (!dispatchedNpcBehindEvent && distanceBehindPlayer < 0) {
                MissionEventFactory.DispatchNpcBehindEvent(npcType);
                dispatchedNpcBehindEvent = true;
            }
            UpdateMaxSpeedMultiplier(distanceBehindPlayer);
            PlayIdleSound();
        }
    }

    /// <summary>
    /// For example, 450 units ahead gives 0.5, 300 gives 0.75, and 200 or less, including behind,
    /// gives 1.
    /// </summary>
    private void UpdateMaxSpeedMultiplier(float distanceToPlayer) {
        if (distanceToPlayer > 400) {
            flags.maxSpeedMultiplier = 0.5f;
        } else if (distanceToPlayer > 200) {
            flags.maxSpeedMultiplier = 0.75f;
        } else {
            flags.maxSpeedMultiplier = 1f;
        }
    }

    private void PlayIdleSound() {
        nextIdleSound -= Time.deltaTime;
        if (nextIdleSound <= 0) {
            nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
            MonoBehaviorSingleton<SoundManager>.Instance.PlayRandomFx(new SndIdInGame[] { SndIdInGame.SND_ESKIMO_IDLE1, SndIdInGame.SND_ESKIMO_IDLE2, SndIdInGame.SND_ESKIMO_IDLE3 }, trans.position);
        }
    }

    /// <summary>
    /// With tolerance 3, an NPC 2 units ahead of the player still counts as behind. Returns false
    /// when there is no player or either avatar has no chunk below it.
    /// </summary>
    public bool IsNpcBehindPlayer(float tolerance = 0) {
        PlayerAvatar player = CharHelper.GetAvatar();
        if (player && player.physics.lastChunkBelowHitInfo.chunk != null && physics.lastChunkBelowHitInfo.chunk != null) {
            return physics.lastChunkBelowHitInfo.pathDistanceAbsolute - tolerance < player.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
        }
        return false;
    }
}
