/*
 * The start-up scene: Startup sets the frame rate and loads the settings, StartupAndroid starts
 * Play Games on Android, and the objects that live across loads come up here: Loader, GarvaRoInfo
 * (the backend's address, pointed at the backend stand-in while it runs), the SolnoLio object
 * (data store, start-up query and start-up info, player record and stats), the mob requests'
 * runner (FredMobManager) and the kept managers, GD_SyncManager among them. LoadMainMenu then
 * enters the main menu through Loader.
 */
using UnityEngine;

namespace Scenes
{
	public static class StartupScene
	{
		[SceneBuilder("Startup", 1)]
		static void Build()
		{
			SceneParts.MainCamera();

			GameObject startup = new GameObject("Startup");
			startup.AddComponent<Startup>();
			if (Application.platform == RuntimePlatform.Android)
			{
				startup.AddComponent<StartupAndroid>();
			}

			new GameObject("Loader").AddComponent<Loader>();

			GarvaRoInfo info = new GameObject("GarvaRoInfo").AddComponent<GarvaRoInfo>();
			if (Server.BackendServer.Address != null)
			{
				info.backendAddressAndroid = Server.BackendServer.Address;
				info.backendAddressiOS = Server.BackendServer.Address;
			}

			GameObject solnoLio = new GameObject("SolnoLio");
			solnoLio.AddComponent<SolnoLioConfig>();
			solnoLio.AddComponent<SolnoLioDataStore>();
			solnoLio.AddComponent<SolnoLioStartupQuery>();
			solnoLio.AddComponent<StartupInfoManager>();
			solnoLio.AddComponent<SolnoLioPlayerInfoManager>();
			// Sends the player's stats (real-money purchases, offer wall earnings) to the player record.
			solnoLio.AddComponent<PlayerStats>();
			// Runs the mob requests (token, start-up query, mob status) each frame.
			new GameObject("FredMobManager").AddComponent<FredMobManager>();

			// Syncs the GameData with the cloud every few minutes while the cloud is on.
			new GameObject("GD_SyncManager").AddComponent<GD_SyncManager>();

			new GameObject("NotificationManager").AddComponent<NotificationManager>();
			new GameObject("TapjoyActionsManager").AddComponent<TapjoyActionsManager>();
			// The versus stages, kept across scenes: a chosen stage is still there in the run.
			VersusListManager versus = new GameObject("VersusListManager").AddComponent<VersusListManager>();
			versus.gameObject.AddComponent<DontDestroyOnLoad>();
			VersusStages.Fill(versus);

			new GameObject("LoadMainMenu").AddComponent<LoadMainMenu>();
		}
	}

	/// <summary>Enters the first main menu through Loader, as every later load of it goes, so that Loader.GetLevel() is "MainMenu" there.</summary>
	public class LoadMainMenu : MonoBehaviour
	{
		void Awake()
		{
			Loader.LoadLevel("MainMenu");
		}
	}
}
