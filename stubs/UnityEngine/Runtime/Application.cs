// Stand-in for the Unity engine's Application, Screen, SystemInfo and their enums. The platform,
// the network reachability and the data folder are settings of the host.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22, TizenPlayer = 23
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = 18 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Application
	{
		static string dataFolder = Path.Combine(Path.GetTempPath(), "game-data");

		/// <summary>Set by the host: the data folder (persistentDataPath, PlayerPrefs), the platform and the network.</summary>
		public static void Configure(string dataPath, RuntimePlatform runtimePlatform, NetworkReachability reachability)
		{
			dataFolder = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(dataFolder);
			platform = runtimePlatform;
			internetReachability = reachability;
			PlayerPrefs.Reload();
		}

		public static RuntimePlatform platform { get; private set; } = RuntimePlatform.Android;
		/// <summary>
		/// Settable here and by Configure, unlike Unity, where internetReachability is a read-only
		/// value from the device.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get { Directory.CreateDirectory(dataFolder); return dataFolder; } }
		public static string temporaryCachePath { get { string p = Path.Combine(dataFolder, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isLoadingLevel { get; internal set; }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>
		/// Settable in this stub, unlike Unity's read-only systemLanguage, which comes from the
		/// device.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static string version { get { return "1.0"; } }
		public static string bundleIdentifier { get { return "com.game.standin"; } }
		public static string companyName { get { return ""; } }
		public static string productName { get { return "Program"; } }
		public static int levelCount { get { int n = 0; foreach (string s in Engine.SceneNames) n++; return n; } }
		public static string loadedLevelName { get { return Engine.LoadedScene; } }
		public static int loadedLevel { get { return Engine.LoadedSceneIndex; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(Engine.SceneName(index)); }

		/// <summary>Logged, not opened: the stand-in has no browser.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); OpenedUrls.Add(url); }
		public static readonly System.Collections.Generic.List<string> OpenedUrls = new System.Collections.Generic.List<string>();
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// Writes no file in this stub; Unity saves a PNG of the screen under that name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		/// <summary>
		/// Does nothing in this stub; Unity calls the named JavaScript function of the hosting web
		/// page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Unity's Screen.width and height are read-only; in this stub they are plain settable
		/// values, also changed by SetResolution.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		/// <summary>
		/// Takes effect at once in this stub, whereas Unity switches the resolution at the end of
		/// the current frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	/// <summary>
	/// Most values are fixed in this stub, where Unity reads them from the device: processorCount
	/// and deviceUniqueIdentifier come from the host machine, operatingSystem from the configured
	/// platform, and SupportsRenderTextureFormat is true for every format.
	/// </summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.ToLowerInvariant(); } }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static string operatingSystem { get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iPhone OS 7.0" : "Android OS 4.4"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "ARMv7"; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsVibration { get { return true; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
