/*
 * Loads scenes through an intermediate loading scene with camera fades, using a persistent
 * component that the static methods reach through the instance set in OnEnable. LoadLevel records
 * the target, switches to a loading scene and enables the component. Update then starts a fade
 * whose completion begins the asynchronous load; once that load finishes, it plays the loader GUI
 * outro, fades again and disables itself.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{
	private bool loading;
	private int count;

	private GameObject guiPreloader;

	private string load=string.Empty, lastLoadedLevel=string.Empty;
    private static Loader instance = null;
    private AsyncOperation oper;
	private bool fading;

	private void Awake () 
	{
		DontDestroyOnLoad (gameObject);
	}
	
	private void OnEnable () 
	{
		instance = this;
	}

	public static void LoadLevel (string level) 
	{
	    if(instance == null) return;
	    // GetLastLevel returns the previous target, which is what load held before this call.
	    instance.lastLoadedLevel = instance.load;
	    instance.load = level;
	    instance.loading = true;
		// InGame uses its own loading scene unless a mob or versus mode is active.
		if(level=="InGame" && !LevelStartPreferences.IsMobActive() && !LevelStartPreferences.IsVersusActive()){
			Application.LoadLevel("LoadingInGame"); 
		}
		else{
	    	Application.LoadLevel("Loading");
		}
		instance.oper = null;
	    instance.enabled=true;
		instance.fading=false;
    }
	
	public static string GetLevel ()
	{
        if(instance != null)
        {
		    return instance.load;
        }
        else
        {
            return string.Empty;
        }
	}

	public static string GetLastLevel() 
	{
		if (instance != null)
		{
			return instance.lastLoadedLevel;
		}
		else
		{
			return string.Empty;
		}
	}

	private void OnFadeDone () 
	{
		// Scene listeners are cleared before the asynchronous load starts.
		GameEventDispatcher.ClearSceneListeners();
		oper = Application.LoadLevelAsync (load);
	}

	private void DestroyGUI () 
	{
		guiPreloader = GameObject.Find("LoaderGUIManager");

		if (guiPreloader != null) 
		{
			GUI3DTransition transition = guiPreloader.GetComponentInChildren<GUI3DTransition>();

			if (transition != null)
			{
				transition.StartOutroTransition();
			}
		}
	}

	private void Update () 
	{
		if (loading) 
		{
			if (oper == null) 
			{
				if(!fading)
				{
					// The fade waits until count reaches 1, so the first load spends one Update
					// incrementing it. Because count ends at 1 after the reset and increment,
					// later loads fade on their first Update.
					if(count>=1)
					{
						CameraFade.Instance.FadeIn (0.35f, instance.OnFadeDone);
						fading = true;
						count = 0;
					}
					count++;
				}
			} 
			else if (oper.isDone) 
			{
				DestroyGUI();

				CameraFade.Instance.FadeIn (0.35f);
				loading = false;
				instance.enabled = false;
			}
		}
	}
}
