/*
 * Singleton that spawns and tracks ghost avatars for versus modes. Reset destroys existing ghosts,
 * then spawns by game mode: several ghosts from recordings loaded from resources, or one ghost
 * from the received multiplayer match data. Other modes leave the list empty. StartRace forwards
 * to every tracked ghost, and GetSpeed maps a RubberBandingSpeed to the parameters GhostAvatar
 * uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostManager : MonoBehaviorSingleton<GhostManager>
{
	public Vector3[] startPositionOffsets;
	
	public GhostAvatarRubberBandingParameters ghostSpeedVerySlow;
	public GhostAvatarRubberBandingParameters ghostSpeedSlow;
	public GhostAvatarRubberBandingParameters ghostSpeedNormal;
	public GhostAvatarRubberBandingParameters ghostSpeedFast;
	public GhostAvatarRubberBandingParameters ghostSpeedVeryFast;
	
	public GameObject ghostArrowPrefab;
	
	List<GhostAvatar> ghosts = new List<GhostAvatar>();
	
	public List<GhostAvatar> GetGhosts()
	{
		return ghosts;
	}
	
	public void Reset()
	{
		ClearGhosts();
		
		switch(GameModeManager.GetMode())
		{
			case GameMode.VersusSinglePlayer:
				SpawnGhostsSinglePlayer();
				break;
			case GameMode.VersusMultiplayerReplyMatch:
				SpawnGhostMultiplayerReplyMatch();
				break;
				
			default:
				break;
		}
	}
	
	void SpawnGhostsSinglePlayer()
	{
		GhostAvatarDescription[] avatarDescriptions = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusSinglePlayer.ghosts;
		GhostRecordedPosition[][] paths = GetAllPathsToFollow();
		
		// Each ghost needs its own recording and start offset, so spawning stops with an error
		// when either array is shorter than the descriptions.
		if(paths.Length < avatarDescriptions.Length)
		{
			Debug.LogError(string.Format("There isn't enough recordings for the given amount of ghosts. Ghosts: {0} Recordings: {1}", avatarDescriptions.Length, paths.Length));
			return;
		}
		if(startPositionOffsets.Length < avatarDescriptions.Length)
		{
			Debug.LogError(string.Format("There isn't enough start position offsets for the given amount of ghosts. Ghosts: {0} Offsets: {1}", avatarDescriptions.Length, startPositionOffsets.Length));
			return;
		}
		
		// Ghost i takes the description and the recording at position i of these index arrays, and
		// always start offset i.
		int[] randomIndexesPath = MathUtils.RandomArrayInRange(0, paths.Length);
		int[] randomIndexesAvatarDescription = MathUtils.RandomArrayInRange(0, avatarDescriptions.Length);
		
		for(int i=0; i<avatarDescriptions.Length; i++)
		{
			AddGhost(avatarDescriptions[randomIndexesAvatarDescription[i]] , paths[randomIndexesPath[i]], CharHelper.GetAvatarPosition() + startPositionOffsets[i]);
		}
	}
	
	void SpawnGhostMultiplayerReplyMatch()
	{
		GhostAvatarDescription avatarDescriptions = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusMultiplayer.matchData.senderDescription;
		GhostRecordedPosition[] path = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusMultiplayer.matchData.senderPath;
		
		// Setting both speeds to NONE makes GetSpeed return neutral parameters, so this ghost's
		// playback multiplier is steered toward 1. This path uses startPositionOffsets[0], so at
		// least one offset is needed.
		avatarDescriptions.speedAheadPlayer = RubberBandingSpeed.NONE;
		avatarDescriptions.speedBehindPlayer = RubberBandingSpeed.NONE;
		
		AddGhost(avatarDescriptions , path, CharHelper.GetAvatarPosition() + startPositionOffsets[0]);
	}
	
	void ClearGhosts()
	{
		for(int i=0; i<ghosts.Count; i++)
		{
			Destroy(ghosts[i].gameObject);
		}
		ghosts.Clear();
	}
	
	void AddGhost(GhostAvatarDescription ghostDescription, GhostRecordedPosition[] pathToFollow, Vector3 startPosition)
	{
		GhostAvatar avatar = MonoBehaviorSingleton<CharBuilder>.Instance.BuildGhost(ghostDescription);
		if (avatar == null) return;
		// The name is built before Add, so the first ghost is Ghost1; a null build skips the ghost
		// entirely.
		avatar.gameObject.name = "Ghost" + (ghosts.Count+1);
		ghosts.Add(avatar);
		avatar.InitGhostAvatar(ghostDescription, ghostArrowPrefab);
		avatar.FollowPath(pathToFollow, startPosition);
	}
	
	GhostRecordedPosition[][] GetAllPathsToFollow()
	{
		// Loads every TextAsset under the folder named by the current single-player versus id,
		// deserializes each into a path, and unloads the asset once its bytes are read.
		object[] ghostRecordings = Resources.LoadAll("GhostRecordings/" + MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusSinglePlayer.id, typeof(TextAsset));
		GhostRecordedPosition[][] ret = new GhostRecordedPosition[ghostRecordings.Length][];
		for(int i=0; i<ghostRecordings.Length; i++)
		{
			TextAsset textAsset = (TextAsset)ghostRecordings[i];
			ret[i] = GhostRecorderSerializer.Deserialize(textAsset.bytes);
			Resources.UnloadAsset(textAsset);
		}
		return ret;
	}
	
	public void StartRace()
	{
		for(int i=0; i<ghosts.Count; i++)
		{
			ghosts[i].StartRace();
		}
	}
	
	public GhostAvatarRubberBandingParameters GetSpeed(RubberBandingSpeed speed)
	{
		switch(speed)
		{
			case RubberBandingSpeed.NONE:
				// NONE builds a fresh object with every multiplier at 1 and startupTime 0, keeping
				// the default distances and change rate. Values not listed in the switch fall back
				// to the normal parameters.
				GhostAvatarRubberBandingParameters ret = new GhostAvatarRubberBandingParameters();
				ret.closeAheadSpeedMultiplier = 1;
				ret.closeBehindSpeedMultiplier = 1;
				ret.farAheadSpeedMultiplier = 1;
				ret.farBehindSpeedMultiplier = 1;
				ret.nearAheadSpeedMultiplier = 1;
				ret.nearBehindSpeedMultiplier = 1;
				ret.startupSpeedMultiplier = 1;
				ret.startupTime = 0;
				return ret;
			case RubberBandingSpeed.VERY_SLOW:
				return ghostSpeedVerySlow;
			case RubberBandingSpeed.SLOW:
				return ghostSpeedSlow;
			case RubberBandingSpeed.NORMAL:
				return ghostSpeedNormal;
			case RubberBandingSpeed.FAST:
				return ghostSpeedFast;
			case RubberBandingSpeed.VERY_FAST:
				return ghostSpeedVeryFast;
		}
		
		return ghostSpeedNormal;
	}
}
