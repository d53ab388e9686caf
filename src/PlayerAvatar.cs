/*
 * Extends the base Avatar with player-only behaviour: ragdoll, adrenaline, magnet, score, blood
 * and collision broadcasting, plus mission and game events for movement, pickups, points and
 * kills. Initialize fetches the sibling components, gives them this avatar's physics, attributes
 * and flags, initializes them and subscribes to reaper spawns; OnReset clears the per-run state
 * again. Distance and points hooks build up partial counters in flags and dispatch an event each
 * time a counter passes 50, then reset that counter. Objects parented to the player from outside
 * are tracked so reset can detach them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PlayerAvatar : Avatar
{
    public Transform avatarDeadTransformToFollow;

    public PlayerAvatarEffects fxContainer;

    public Material playerMaterial;
    public Material bloodSplatMaterial;

    /// <summary>
    /// Both thresholds are compared against partial counters that the dispatch methods reset to
    /// zero.
    /// </summary>
    public const int DISPATCH_DISTANCE_EVENTS_DISTANCE = 50; //Meters
    public const int DISPATCH_POINTS_EVENT_POINTS = 50; //Points

    [HideInInspector]
    public AvatarRagdoll ragdoll;
    [HideInInspector]
    public PlayerAvatarAdrenaline adrenaline;
    [HideInInspector]
    public PlayerAvatarMagnet magnet;
    public PlayerBloodTexture blood;

    public bool canBleed = false;

    /// <summary>
    /// Objects other code has parented under the player; ReturnExternallyAttachedGameObjects
    /// detaches them on reset.
    /// </summary>
    private List<GameObject> externallyAttachedGameObjects = new List<GameObject>();
    [HideInInspector]
    public PlayerCollisionBroadcaster collisionBroadcaster;

    [HideInInspector]
    public PlayerAvatarScore score;

    /// <summary>
    /// Invoked from OnAddPoints with the points just added.
    /// </summary>
    public delegate void OnAvatarScoreAdd(int addedPoints);
    public OnAvatarScoreAdd OnAvatarScoreAddEvent;

    public override bool IsPlayer
    {
        get
        {
            return true;
        }
    }

    public override bool CanStomp
    {
        get
        {
            return MonoBehaviorSingletonCreate<Shop>.Instance.HasPurchasedItem(109);
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Adrenaline, magnet, score and collisionBroadcaster are used below without null checks,
        // so they must be present; ragdoll, blood and fxContainer are optional.
        ragdoll = this.GetComponent<AvatarRagdoll>();
        adrenaline = this.GetComponent<PlayerAvatarAdrenaline>();
        magnet = this.GetComponent<PlayerAvatarMagnet>();
        blood = this.GetComponent<PlayerBloodTexture>();
        collisionBroadcaster = this.GetComponent<PlayerCollisionBroadcaster>();
        score = this.GetComponent<PlayerAvatarScore>();

        adrenaline.player = this;
        adrenaline.physics = physics;
        adrenaline.attributes = attributes;
        adrenaline.flags = flags;
        
        magnet.player = this;
        magnet.physics = physics;
        magnet.attributes = attributes;
        magnet.flags = flags;

        score.player = this;
        score.adrenaline = adrenaline;
        score.flags = flags;

        // Registers the hierarchy's materials before the optional components are initialized.
        RegisterUsedMaterialsInLightningManager();
        if (ragdoll)
        {
            ragdoll.Initialize(this);
        }

        if (blood)
        {
            blood.Initialize(this);
        }

        if (fxContainer)
        {
            fxContainer.Initialize();
        }

        this.magnet.Initialize();
        this.score.Initialize();

        this.collisionBroadcaster.Initialize(this);

        // Reaper spawns feed OnReaperSpawn, which grants an adrenaline bonus.
        GameEventDispatcher.AddListener("reaperspawn", new OnGameEvent(OnReaperSpawn), false);
    }

    protected override void OnReset(bool newGame)
    {
        // Detaches borrowed objects first so they survive the resets that follow.
        ReturnExternallyAttachedGameObjects();

        adrenaline.Reset();
        magnet.Reset();
        score.Reset();

        if (ragdoll)
        {
            // Puts the animated avatar back and restores time scale 1 if the player died as a
            // ragdoll.
            ragdoll.DisableRagdoll();
        }
        if (blood)
        {
            blood.Reset();
        }

        // Only mob and versus modes have a manager to notify; other modes do nothing here.
        switch (GameModeManager.GetMode())
        {
            case GameMode.Mob:
                MonoBehaviorSingleton<MobMissionManager>.Instance.OnPlayerReset(this);
                break;
            case GameMode.VersusSinglePlayer:
            case GameMode.VersusMultiplayerSendMatch:
            case GameMode.VersusMultiplayerReplyMatch:
                MonoBehaviorSingleton<VersusManager>.Instance.OnAvatarReset(this);
                break;
        }
    }

    /// <summary>
    /// Called inside FixedUpdate
    /// </summary>
    protected override void OnFixedUpdate()
    {
        MonoBehaviorSingleton<CameraFollowPlayer>.Instance.UpdateCameraPosition();
    }

    /// <summary>
    /// OnUpdateFlags is called inside the FixedUpdate()
    /// </summary>
    protected override void OnUpdateFlags()
    {
        // Adrenaline and magnet stay frozen while warping.
        if (avatarStateMachine.GetCurrentState() != ActionCode.WARP)
        {
            adrenaline.UpdateAdrenaline();
        }

        if (avatarStateMachine.GetCurrentState() != ActionCode.WARP)
        {
            magnet.UpdateMagnet();
        }
    }

    protected override void OnIncreaseTravelledDistance(float amount)
    {
        // Close-to-reaper distance builds up only while the reaper is visible.
        if (MonoBehaviorSingleton<ReaperManager>.Instance.IsReaperVisible)
        {
            flags.reaperCloseDistance += amount;
            flags.reaperCloseDistancePartial += amount;
        }

        //If the amount of meters exceeds the logging threshold
        if (flags.travelledDistanceSinceLastAccidentPartial >= PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
        {
            DispatchTravelledDistanceWithoutAccidentEvent();
        }

        // For example, a partial of 50.3 meters dispatches the event and resets the partial to 0;
        // exactly 50 does not, unlike the accident check above, which uses >=.
        if (flags.travelledDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
        {
            DispatchReachedDistanceEvent();
        }
        // Per-activity counters are checked only while the avatar is in that state, so a partial
        // built up earlier waits until the state returns.
        switch (avatarStateMachine.GetCurrentState())
        {
            case ActionCode.SPRINTING:
                if (flags.sprintingDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
                {
                    DispatchSprintingDistanceEvent();
                }
                break;

            case ActionCode.WARP:
                if (flags.warpDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
                {
                    DispatchWarpDistanceEvent();
                }
                break;

            case ActionCode.GRINDING:
                if (flags.grindDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
                {
                    DispatchGrindDistanceEvent();
                }
                break;
        }
        

        // The vehicle event may decline to dispatch, in which case its partial keeps growing until
        // it does.
        if (flags.vehicleDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
        {
            DispatchVehicleDistanceEvent();
        }

        if (flags.reaperCloseDistancePartial > PlayerAvatar.DISPATCH_DISTANCE_EVENTS_DISTANCE)
        {
            DispatchReaperCloseDistanceEvent();
        }

        // Score is updated on every call, whether or not any event fired.
        score.OnIncreaseTravelledDistance(amount);
    }

    protected override void OnAddSkullies(int amount, PickupLocationType skullyLocation)
    {
        // Collecting skullies resets the adrenaline cooldown.
        adrenaline.ResetCooldown();

        // update score
        score.OnCoinsCollected(amount);
        MissionEventFactory.DispatchMissionSkulliesEvent("skulliescollected", amount, skullyLocation);
        // The combo event reports the running combo count from flags rather than the amount just
        // collected.
        MissionEventFactory.DispatchMissionSkulliesEvent("skulliescollectedcombo", flags.collectedCoinsCombo, skullyLocation);
    }

    protected override void OnAddPoints(int amount)
    {
        // flags.score already includes amount; the event fires when the addition crosses a
        // multiple of 50, e.g. 90 plus 30 gives 90/50 = 1 against 120/50 = 2. Crossing several
        // multiples at once fires it only once.
        if ((flags.score - amount) / PlayerAvatar.DISPATCH_POINTS_EVENT_POINTS != flags.score / PlayerAvatar.DISPATCH_POINTS_EVENT_POINTS)
        {
            DispatchPointsEvent();
        }
        // Listeners get the added amount, not the new total.
        if (OnAvatarScoreAddEvent != null)
        {
            OnAvatarScoreAddEvent(amount);
        }
    }

    public void DispatchPointsEvent()
    {
        MissionEventFactory.DispatchMissionPointsEvent("scorepoints", flags.score);
    }

    public void DispatchPlayerIsDead()
    {
        GameEventDispatcher.Dispatch(this, new PlayerDeadEvent());
    }

    public void DispatchPlayerRespawn()
    {
        GameEventDispatcher.Dispatch(this, new PlayerRespawnEvent());
    }
    
    public void DispatchReachedDistanceEvent()
    {
        // Sends the total and the partial as integers, truncating fractions, and then starts a new
        // partial.
        MissionEventFactory.DispatchMissionDistanceEvent("reacheddistance", (int)flags.travelledDistance, (int)flags.travelledDistancePartial);
        flags.travelledDistancePartial = 0;
    }

    public void DispatchTravelledDistanceWithoutAccidentEvent()
    {
        // With a total of 1 meter or less nothing is sent and the partial is left as it is.
        if (flags.travelledDistanceSinceLastAccident > 1.0f)
        {
            MissionEventFactory.DispatchMissionDistanceEvent("noaccidentsdistance", (int)flags.travelledDistanceSinceLastAccident, (int)flags.travelledDistanceSinceLastAccidentPartial);
            flags.travelledDistanceSinceLastAccidentPartial = 0.0f;
        }
    }

    public void DispatchGrindDistanceEvent()
    {
        MissionEventFactory.DispatchMissionDistanceEvent("grinddistance", (int)flags.grindDistance, (int)flags.grindDistancePartial);
        flags.grindDistancePartial = 0;
    }

    public void DispatchWarpDistanceEvent()
    {
        MissionEventFactory.DispatchMissionDistanceEvent("warpdistance", (int)flags.warpDistance, (int)flags.warpDistancePartial);
        flags.warpDistancePartial = 0;
    }

    public void DispatchSprintingDistanceEvent()
    {
        MissionEventFactory.DispatchMissionDistanceEvent("sprintingdistance", (int)flags.sprintingDistance, (int)flags.sprintingDistancePartial);
        flags.sprintingDistancePartial = 0;
    }

    public void DispatchVehicleDistanceEvent()
    {
        // Needs an active vehicle; without one the partial is kept.
        if (ActiveVehicle != null && flags.vehicleDistance > 1.0f)
        {
            MissionEventFactory.DispatchMissionVehicleDistanceEvent((int)flags.vehicleDistance, (int)flags.vehicleDistancePartial, this.ActiveVehicle);
            flags.vehicleDistancePartial = 0.0f;
        }
    }

    public void DispatchReaperCloseDistanceEvent()
    {
        MissionEventFactory.DispatchMissionDistanceEvent("reaperclosedistance", (int)flags.reaperCloseDistance, (int)flags.reaperCloseDistancePartial);
        flags.reaperCloseDistancePartial = 0.0f;
    }

    protected override void OnVehicleEquipped(Vehicle vehicle, Vehicle previousVehicle)
    {
        MissionEventFactory.DispatchVehicleEquippedEvent(vehicle, previousVehicle);
    }

    protected override void OnAvatarHitAvatar(Avatar otherAvatar)
    {
        // Hitting an avatar that is already dead has no effect.
        if (otherAvatar.Alive)
        {
            ActionCode playerState = avatarStateMachine.GetCurrentState();
            bool smack = (playerState == ActionCode.STOMPING);

            //Hit and Smash -> reset impact speed, avoid Die recursive run and player falling after hit.
            flags.sideImpactSpeed = 0;
            // Half a second of side-impact invulnerability after the hit.
            flags.sideImpactInvulnerabilityTime = 0.5f;

            NpcKilledEvent.KillType killType;
            if (smack == true)
            {
                killType = NpcKilledEvent.KillType.Smash;

                // A hit while stomping counts as a smash and gets none of the hit sound, particles
                // or smack handling.
                otherAvatar.Kill(AvatarDeathType.KilledByPlayerSmash, 0);
            }
            else
            {
                killType = NpcKilledEvent.KillType.Hit;

                otherAvatar.Kill(AvatarDeathType.KilledByPlayerHit, 0);

                MonoBehaviorSingleton<SoundManager>.Instance.PlayRandomFx(
                    SndIdInGame.SND_SMACK_1,
                    SndIdInGame.SND_SMACK_2
                );

                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySideImpact(
                    trans.position,
                    Vector3.Normalize(otherAvatar.trans.position - trans.position)
                );

                // Records the smack in flags with a direction worked out from the other avatar's
                // transform.
                flags.SmackedNpc(GetSmackDirection(otherAvatar.trans));
            }

            // Non-NPC avatars are reported with NpcType.None.
            if (otherAvatar is NpcAvatar)
            {
                MissionEventFactory.DispatchNpcKilledEvent(((NpcAvatar)otherAvatar).npcType, killType);
            }
            else
            {
                MissionEventFactory.DispatchNpcKilledEvent(NpcType.None, killType);
            }
        }
    }

    private void RegisterUsedMaterialsInLightningManager()
    {
        // Clears the lighting manager's list, then adds the shared material of every renderer
        // (inactive ones included) except particle renderers.
        Renderer[] renderers = trans.gameObject.GetComponentsInChildren<Renderer>(true);
        MonoBehaviorSingleton<LightingManager>.Instance.ClearCharacterMaterials();
        for (int i = 0; i < renderers.Length; i++)
        {
            if ((renderers[i] as ParticleSystemRenderer == null) && (renderers[i].sharedMaterial != null))
            {
                MonoBehaviorSingleton<LightingManager>.Instance.AddCharacterMaterial(renderers[i].sharedMaterial);
            }
        }

        // add the bloodSplatMaterial
        MonoBehaviorSingleton<LightingManager>.Instance.AddCharacterMaterial(bloodSplatMaterial);
    }

    private void OnReaperSpawn(object sender, GameEvent e)
    {
        // The bonus size comes from the current difficulty's parameters.
        this.adrenaline.AddBonus(MonoBehaviorSingleton<DifficultyParameters>.Instance.GetParametersByDifficulty().adrReaperSpawn);
    }

    protected override void OnKilled()
    {
        // The splat amount grows with the dismemberment cap: a cap of 3 gives 0.1 + 3 / 2.5 = 1.3.
        MonoBehaviorSingleton<ScreenSplatManager>.Instance.BurstScreenSplat(
            1.0f,
            0.1f + (this.flags.maxDismemberment / 2.5f) //Amount applied on ScreenSplat effect
        );

        // Shakes the camera through the effects component on the follow camera.
        CameraFollowPlayer.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);

        MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayDeathImpact(trans.position);
    }

    public void AddExternallyAttachedGameObjects(GameObject go)
    {
        externallyAttachedGameObjects.Add(go);
    }

    public void ReturnExternallyAttachedGameObjects()
    {
        // Only objects that still exist and are still under the player are unparented; the list is
        // emptied either way.
        for (int i = 0; i < externallyAttachedGameObjects.Count; i++)
        {
            GameObject go = externallyAttachedGameObjects[i];
            if (go && IsInPlayerHierachy(go))
            {
                go.transform.parent = null;
            }
        }
        externallyAttachedGameObjects.Clear();
    }

    private bool IsInPlayerHierachy(GameObject go)
    {
        // Walks up from the object's parent, so the player's own root transform is never counted
        // as inside its hierarchy.
        for (Transform p = go.transform.parent; p != null; p = p.parent)
        {
            if (p == trans)
            {
                return true;
            }
        }
        return false;
    }
}
