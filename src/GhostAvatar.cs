/*
 * An avatar that replays a recorded run. InitGhostAvatar attaches an arrow, applies the described
 * customization, initializes and resets, and picks rubber-banding parameters; FollowPath then
 * hands the recording to the GhostRecordingPlayer. Each fixed step eases the playback speed
 * multiplier toward a target chosen from how far the ghost is ahead of or behind the player.
 */
using UnityEngine;

public class GhostAvatar : Avatar
{
	public PlayerAvatarEffects fxContainer;
	
	[HideInInspector]
	public GhostRecordingPlayer ghostRecordingPlayer;
	[HideInInspector]
	public GhostAvatarDescription ghostDescription;
	[HideInInspector]
	public GameObject ghostArrow;
	[HideInInspector]
	public AvatarRagdoll ragdoll;
	
	GhostAvatarRubberBandingParameters speedAhead;
	GhostAvatarRubberBandingParameters speedBehind;
	
	
	public override void Initialize ()
	{
		base.Initialize();
		
		// ghostRecordingPlayer is only assigned here, so FollowPath must not be called before
		// Initialize.
		ghostRecordingPlayer = GetComponent<GhostRecordingPlayer>();
		ragdoll = GetComponent<AvatarRagdoll>();
		
		ghostRecordingPlayer.trans = trans;
		ghostRecordingPlayer.physics = physics;
		ghostRecordingPlayer.avatar = this;
		
		if((bool)fxContainer)
		{
			fxContainer.Initialize();
		}
		
		if((bool)ragdoll)
		{
			ragdoll.Initialize(this);
		}
	}
	
	public void FollowPath(GhostRecordedPosition[] positions, Vector3 startPosition)
	{
		ghostRecordingPlayer.FollowPath(positions, startPosition);
	}
	
	public void InitGhostAvatar(GhostAvatarDescription ghostDescription, GameObject ghostArrowPrefab)
	{
		this.ghostDescription = ghostDescription;
		
		ghostArrow = (GameObject)Instantiate(ghostArrowPrefab);
		ghostArrow.transform.parent = trans;
		ghostArrow.transform.localScale = Vector3.one;
		ghostArrow.transform.localRotation = Quaternion.identity;
		ghostArrow.transform.localPosition = new Vector3(0, 1.25f, 0);
		
		characterCustomization = MonoBehaviorSingleton<CharBuilder>.Instance.GetGhostCharacterCustomization(ghostDescription);
		
		Initialize();
		Reset(true, true);
		
		speedAhead = MonoBehaviorSingleton<GhostManager>.Instance.GetSpeed(ghostDescription.speedAheadPlayer);
		speedBehind = MonoBehaviorSingleton<GhostManager>.Instance.GetSpeed(ghostDescription.speedBehindPlayer);
	}
	
	protected override void OnFixedUpdate()
	{
		UpdatePlayingSpeed();
	}

	protected override void OnReset (bool newGame)
	{
		MonoBehaviorSingleton<VersusManager>.Instance.OnAvatarReset(this);
		if((bool)ragdoll)
			ragdoll.DisableRagdoll();
		if((bool)ghostArrow)
			ghostArrow.SetActive(true);
	}
	
	void UpdatePlayingSpeed()
	{
		PlayerAvatar playerAvatar = CharHelper.GetAvatar();
		
		float targetSpeedMultiplier = 1;
		float speedMultiplierChangeRate = 1;
		
		if(playerAvatar && playerAvatar.Alive)
		{
			// During startup the target is the ahead parameters' startup multiplier, and the
			// change rate stays at 1.
			if(GameLogic.RaceTime < speedAhead.startupTime)
			{
				targetSpeedMultiplier = speedAhead.startupSpeedMultiplier;
			}
			else
			{
				// A positive distance means the ghost is ahead. With default parameters, a ghost
				// at 250 against a player at 100 gives 150: past nearDistance 100 but not
				// farDistance 200, so nearAheadSpeedMultiplier 0.75 applies. A distance of exactly
				// 0 takes the behind branch.
				float distance = ghostRecordingPlayer.travelledDistanceAbsolute - playerAvatar.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
				if(distance > 0)
				{
					if(distance > speedAhead.farDistance)
					{
						targetSpeedMultiplier = speedAhead.farAheadSpeedMultiplier;
					}
					else if(distance > speedAhead.nearDistance)
					{
						targetSpeedMultiplier = speedAhead.nearAheadSpeedMultiplier;
					}
					else
					{
						targetSpeedMultiplier = speedAhead.closeAheadSpeedMultiplier;
					}
					
					speedMultiplierChangeRate = speedAhead.playingSpeedChangeRate;
				}
				else
				{
					if(distance < -speedBehind.farDistance)
					{
						targetSpeedMultiplier = speedBehind.farBehindSpeedMultiplier;
					}
					else if(distance < -speedBehind.nearDistance)
					{
						targetSpeedMultiplier = speedBehind.nearBehindSpeedMultiplier;
					}
					else
					{
						targetSpeedMultiplier = speedBehind.closeBehindSpeedMultiplier;
					}
					
					speedMultiplierChangeRate = speedBehind.playingSpeedChangeRate;
				}
			}
		}
		else
		{
			targetSpeedMultiplier = 1;
		}
		
		// Called from OnFixedUpdate, where Time.deltaTime is the fixed step, so the multiplier
		// moves by at most rate units per second, e.g. 0.5 per second at the default rate.
		ghostRecordingPlayer.playingSpeedMultiplier = Mathf.MoveTowards(ghostRecordingPlayer.playingSpeedMultiplier, targetSpeedMultiplier, Time.deltaTime * speedMultiplierChangeRate);
	}
}
