/*
 * Keeps the player's GameData in step with the cloud while the game is idle: every syncInterval
 * seconds, when enabled and the cloud is switched on, it syncs PlayerAccount.GameData and raises
 * SyncEvent with the result. The game turns it off (SetEnable(false)) when a run starts; it turns
 * itself on again once the run is over and a scene other than the run's is loaded. Only one
 * sync is in flight at a time (one unanswered for a whole interval is given up), and it lives
 * across scene loads.
 */
using System;
using UnityEngine;

public class GD_SyncManager : MonoBehaviorSingleton<GD_SyncManager>
{
	public delegate void OnSyncEvent(bool result);

	public event OnSyncEvent SyncEvent;

	public float syncInterval = 300.0f;

	private bool isEnabled = true;
	private bool syncing = false;
	private float timer = 0.0f;

	protected override void Initialize()
	{
		DontDestroyOnLoad(this);
	}

	public void SetEnable(bool enable)
	{
		isEnabled = enable;
		timer = 0.0f;
	}

	void OnLevelWasLoaded(int level)
	{
		if (!isEnabled && !SceneUtils.IsCurrentSceneInGame())
		{
			SetEnable(true);
		}
	}

	void Update()
	{
		if (!isEnabled)
		{
			return;
		}

		timer += Time.unscaledDeltaTime;
		if (timer < syncInterval)
		{
			return;
		}
		timer = 0.0f;

		if (syncing)
		{
			// A sync whose answer never came within a whole interval is given up.
			syncing = false;
			return;
		}

		if (ConfigParams.Instance.useCloud && Application.internetReachability != NetworkReachability.NotReachable && PlayerAccount.GameData != null)
		{
			syncing = true;
			PlayerAccount.GameData.Sync(OnSync);
		}
	}

	private void OnSync(bool result)
	{
		syncing = false;
		if (SyncEvent != null)
		{
			SyncEvent(result);
		}
	}
}
