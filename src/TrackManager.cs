/*
 * Runs the track of a run. Reset builds a new path from the generators (introduction, tutorial,
 * then the endless track of the selected location) and resets the pickup spawner; Update keeps
 * chunks built ahead of the rider, creates their queued items a few per frame and recycles the
 * chunks left behind. It places the rider on a chunk's start position, tells whether the tutorial
 * is running and whether any live chunk holds an item type, and moves the run into and out of the
 * treasure-cave portal.
 */
using System.Collections;
using UnityEngine;

public class TrackManager : MonoBehaviorSingleton<TrackManager>
{
	/// <summary>
	/// Metres of track kept built ahead of the rider.
	/// </summary>
	public float aheadDistance = 300f;
	/// <summary>
	/// Metres of track kept behind the rider before chunks are recycled.
	/// </summary>
	public float behindDistance = 60f;
	/// <summary>
	/// Chunks built at once by Reset.
	/// </summary>
	public int initialChunks = 4;
	/// <summary>
	/// Queued items and decorations created per frame.
	/// </summary>
	public int itemsPerFrame = 4;
	/// <summary>
	/// Where the portal's track is built, far away from the normal track.
	/// </summary>
	public Vector3 portalOrigin = new Vector3(0f, -5000f, 0f);

	private TrackPath currentPath;
	private TrackGenerator mainTrackGenerator;
	private TutorialTrackGenerator tutorialTrackGenerator;
	private IntroductionTrackGenerator introductionTrackGenerator;

	private bool tutorialActive;
	private bool tutorialFinishNotified;
	private bool insidePortal;
	private bool enterPortalCompleted;
	private bool exitPortalCompleted;
	private float portalStartDistance;
	private Vector3 pathOrigin = Vector3.zero;
	private float lastPlayerDistance;
	private TrackChunk lastPlayerChunk;

	public TrackPath CurrentPath { get { return currentPath; } }
	public TrackGenerator MainTrackGenerator { get { return mainTrackGenerator; } }
	public TrackGenerator TutorialTrackGenerator { get { return tutorialTrackGenerator; } }
	public TrackGenerator IntroductionTrackGenerator { get { return introductionTrackGenerator; } }
	public bool TutorialActive { get { return tutorialActive; } }
	public bool InsidePortal { get { return insidePortal; } }
	public bool EnterPortalCompleted { get { return enterPortalCompleted; } }
	public bool ExitPortalCompleted { get { return exitPortalCompleted; } }
	public Vector3 PathOrigin { get { return pathOrigin; } }
	/// <summary>
	/// Metres of track the rider had run at the last update.
	/// </summary>
	public float PlayerDistance { get { return lastPlayerDistance; } }
	/// <summary>
	/// The chunk the rider was on at the last update.
	/// </summary>
	public TrackChunk PlayerChunk { get { return lastPlayerChunk; } }

	protected override void Initialize()
	{
		mainTrackGenerator = GetOrAdd<DefaultTrackGenerator>();
		tutorialTrackGenerator = GetOrAdd<TutorialTrackGenerator>();
		introductionTrackGenerator = GetOrAdd<IntroductionTrackGenerator>();
		// The chunk pool is looked up by type; a scene without one gets one here.
		if (FindObjectOfType(typeof(TrackChunkBehaviorPool)) == null)
		{
			new GameObject("TrackChunkBehaviorPool").AddComponent<TrackChunkBehaviorPool>();
		}
	}

	private T GetOrAdd<T>() where T : Component
	{
		T component = GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Throws the current track away and builds a new one for the run about to start.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		if (currentPath != null)
		{
			currentPath.Clear();
		}

		DefaultTrackGenerator defaultGenerator = mainTrackGenerator as DefaultTrackGenerator;
		if (defaultGenerator != null)
		{
			defaultGenerator.ActiveLocation = LevelStartPreferences.Location;
		}
		mainTrackGenerator.Reset();
		tutorialTrackGenerator.Reset();
		introductionTrackGenerator.Reset();

		tutorialActive = LevelStartPreferences.StartTutorial;
		tutorialFinishNotified = false;
		insidePortal = false;
		enterPortalCompleted = false;
		exitPortalCompleted = false;
		pathOrigin = Vector3.zero;
		lastPlayerDistance = 0f;
		lastPlayerChunk = null;

		if (MonoBehaviorSingleton<FogShaderManager>.IsAvailable())
		{
			MonoBehaviorSingleton<FogShaderManager>.Instance.ResetFogSettings();
		}
		if (MonoBehaviorSingleton<PickupSpawnerManager>.IsAvailable())
		{
			MonoBehaviorSingleton<PickupSpawnerManager>.Instance.Reset(0f);
		}

		// The placers plan the first chunks' extra items, so they start from the beginning first.
		if (MonoBehaviorSingleton<ItemPlacerManager>.IsAvailable())
		{
			MonoBehaviorSingleton<ItemPlacerManager>.Instance.Reset();
		}

		BuildPath(0f);
	}

	private void BuildPath(float startDistance)
	{
		currentPath = new TrackPath(this, startDistance, Random.Range(0, int.MaxValue));
		for (int i = 0; i < initialChunks; i++)
		{
			if (currentPath.AddChunk() == null)
			{
				break;
			}
		}
		// The first chunks are complete before the rider sees them.
		while (currentPath.CreateItemsInQueue(1000))
		{
		}
	}

	/// <summary>
	/// The next chunk for the path: introduction chunks first while the introduction runs, then
	/// tutorial chunks while the tutorial runs, then the main track.
	/// </summary>
	public TrackChunk GetNextChunkData(float absoluteDistance)
	{
		TrackChunk chunk = null;
		if (!insidePortal && MonoBehaviorSingleton<IntroductionManager>.IsAvailable() && MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive() && !introductionTrackGenerator.IsFinished())
		{
			chunk = introductionTrackGenerator.GetNextChunk(absoluteDistance);
		}
		if (chunk == null && !insidePortal && tutorialActive && !tutorialTrackGenerator.IsFinished())
		{
			chunk = tutorialTrackGenerator.GetNextChunk(absoluteDistance);
		}
		if (chunk == null)
		{
			chunk = mainTrackGenerator.GetNextChunk(absoluteDistance);
		}
		if (chunk != null)
		{
			chunk.generator = chunk.generator != null ? chunk.generator : CurrentGeneratorOf(chunk);
		}
		return chunk;
	}

	private TrackGenerator CurrentGeneratorOf(TrackChunk chunk)
	{
		if (chunk.segment != null && chunk.segment.id != null && chunk.segment.id.StartsWith(global::TutorialTrackGenerator.TUTORIAL_SEGMENTS))
		{
			return tutorialTrackGenerator;
		}
		return mainTrackGenerator;
	}

	public void Update()
	{
		if (currentPath == null || currentPath.ChunkCount == 0)
		{
			return;
		}

		Transform player = CharHelper.GetPlayerTransform();
		if (player != null)
		{
			TrackChunkHitInfo info = currentPath.GetChunkBelowInfo(player.position, Vector3.down, player.forward, 0f);
			if (info.chunk != null)
			{
				lastPlayerDistance = info.pathDistanceAbsolute;
				lastPlayerChunk = info.chunk;
			}
		}

		// One new chunk per frame at most, so building stays smooth.
		TrackChunkBehavior last = currentPath.GetLastChunkBehavior();
		if (last != null && last.chunk.absoluteDistance + last.chunk.Length() - lastPlayerDistance < aheadDistance)
		{
			currentPath.AddChunk();
		}

		TrackChunk first = currentPath.GetFirstChunk();
		if (first != null && currentPath.ChunkCount > 2 && first != lastPlayerChunk && first.absoluteDistance + first.Length() + behindDistance < lastPlayerDistance)
		{
			currentPath.RemoveFirstChunk();
		}

		currentPath.CreateItemsInQueue(itemsPerFrame);

		if (tutorialActive && lastPlayerChunk != null && lastPlayerChunk.generator != tutorialTrackGenerator && tutorialTrackGenerator.IsFinished())
		{
			FinishTutorial(false);
		}
	}

	/// <summary>
	/// Ends the tutorial; a skipped one also drops the tutorial chunks ahead of the rider so that
	/// the normal track follows at once.
	/// </summary>
	public void FinishTutorial(bool skipped)
	{
		if (!tutorialActive)
		{
			return;
		}
		tutorialActive = false;
		if (skipped && currentPath != null)
		{
			float distance = lastPlayerDistance;
			currentPath.Clear();
			BuildPath(distance);
			SetupPlayerPosition();
		}
		if (!tutorialFinishNotified)
		{
			tutorialFinishNotified = true;
			tutorialTrackGenerator.NotifyFinished();
		}
	}

	public bool HasItemType(ItemType itemType)
	{
		return currentPath != null && currentPath.HasItemType(itemType);
	}

	/// <summary>
	/// The rider's place on a chunk: its first start position (or the start of the chunk), facing
	/// along the road.
	/// </summary>
	public void GetStartPosition(TrackChunk chunk, out Vector3 position, out Quaternion rotation)
	{
		TrackChunkHitInfo info;
		GetStartPosition(chunk, out info);
		if (info.chunk == null)
		{
			position = pathOrigin;
			rotation = Quaternion.identity;
			return;
		}
		position = info.hitPoint + info.waypoint.normal * 0.5f;
		rotation = Quaternion.LookRotation(info.waypoint.forward, Vector3.up);
	}

	public void GetStartPosition(TrackChunk chunk, out TrackChunkHitInfo info)
	{
		if (chunk == null)
		{
			info = new TrackChunkHitInfo();
			return;
		}
		float distance = 0f;
		float tangent = 0f;
		if (chunk.startPositions != null && chunk.startPositions.Length > 0)
		{
			distance = chunk.startPositions[0].trackDistance * chunk.Length();
			tangent = chunk.startPositions[0].tangentOffset;
		}
		info = chunk.CalculateHitInfo(distance);
		info.pathTangetDistance = tangent;
		info.hitPoint = info.waypoint.GetTrackPosition(tangent);
	}

	/// <summary>
	/// Puts the rider at the start of the first chunk of the track.
	/// </summary>
	public void SetupPlayerPosition()
	{
		if (currentPath != null)
		{
			SetupPlayerPosition(currentPath.GetFirstChunk(), Vector3.zero, false);
		}
	}

	/// <summary>
	/// Puts the rider at a chunk's start position plus offset; keepRotation leaves the rider's
	/// heading as it is.
	/// </summary>
	public void SetupPlayerPosition(TrackChunk chunk, Vector3 offset, bool keepRotation)
	{
		Transform player = CharHelper.GetPlayerTransform();
		if (player == null || chunk == null)
		{
			return;
		}
		Vector3 position;
		Quaternion rotation;
		GetStartPosition(chunk, out position, out rotation);
		player.position = position + offset;
		if (!keepRotation)
		{
			player.rotation = rotation;
		}
		lastPlayerChunk = chunk;
		lastPlayerDistance = chunk.absoluteDistance;
		// the rider's chunk below is looked up again here: the one found before the track was built is stale
		if (CharHelper.GetAvatar() != null)
		{
			CharHelper.GetAvatar().physics.UpdateLastChunkBelowInfo();
		}
	}

	/// <summary>
	/// Starts moving the run into the portal's treasure cave; EnterPortalCompleted turns true once
	/// the cave track is built and the rider stands on it.
	/// </summary>
	public void EnterPortal()
	{
		if (insidePortal)
		{
			return;
		}
		insidePortal = true;
		enterPortalCompleted = false;
		exitPortalCompleted = false;
		portalStartDistance = lastPlayerDistance;
		StartCoroutine(SwitchTrack(true));
	}

	/// <summary>
	/// Starts moving the run back from the portal to the normal track, where it left it;
	/// ExitPortalCompleted turns true once the rider stands on it again.
	/// </summary>
	public void ExitPortal()
	{
		exitPortalCompleted = false;
		if (!insidePortal)
		{
			exitPortalCompleted = true;
			return;
		}
		StartCoroutine(SwitchTrack(false));
	}

	private IEnumerator SwitchTrack(bool toPortal)
	{
		// Waits a frame so that the flash covering the switch is on screen.
		yield return null;

		currentPath.Clear();
		DefaultTrackGenerator defaultGenerator = mainTrackGenerator as DefaultTrackGenerator;
		if (defaultGenerator != null)
		{
			defaultGenerator.SetPortalMode(toPortal);
		}
		pathOrigin = toPortal ? portalOrigin : Vector3.zero;
		BuildPath(portalStartDistance);
		SetupPlayerPosition();

		if (toPortal)
		{
			enterPortalCompleted = true;
		}
		else
		{
			insidePortal = false;
			enterPortalCompleted = false;
			exitPortalCompleted = true;
		}
	}

	protected override void Destroy()
	{
		if (currentPath != null)
		{
			currentPath.Clear();
			currentPath = null;
		}
	}
}
