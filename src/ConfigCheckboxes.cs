/*
 * Options-screen components that bind GUI3D checkboxes, a slider and a button to ConfigParams,
 * SoundManager and social login. Each caches its sibling control in every lifecycle method that
 * touches it, adds its handler in OnEnable and removes it in OnDisable, so a panel that is
 * re-enabled does not get doubled callbacks. Most take their initial state from stored settings in
 * Awake, while the cloud and login boxes read it on each enable so that it follows the current
 * authentication. Changes are written back to ConfigParams, and some also start authentication,
 * cloud sync, music selection or a reload of MainMenu.
 */
using UnityEngine;

public class GameCenterCheckbox : MonoBehaviour
{
    GUI3DCheckbox checkbox;
	
	void Awake()
	{
		if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
       // StartCheckStatus and Checked are both set from the stored flag, so the box opens in its
       // saved state.
       checkbox.StartCheckStatus = ConfigParams.Instance.useGameCenter;
       checkbox.Checked = checkbox.StartCheckStatus;
	}
	
    void OnEnable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent += new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnDisable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent -= new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnChange(GUI3DOnCheckboxChangeEvent evt)
    {
        ConfigParams.Instance.useGameCenter = evt.Checked;
        // Only turning the option on triggers authentication; turning it off just clears the flag,
        // and the OnAuth callback does nothing with the result.
        if (ConfigParams.Instance.useGameCenter)
        {
            Social.localUser.Authenticate(OnAuth);
        }
    }
	
	public void OnAuth(bool s)
	{	
	}
}

public class GoreCheckbox : MonoBehaviour
{
    GUI3DCheckbox checkbox;
	
	void Awake()
	{
		if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
       // Gore is read through UseGore and written through SetGore rather than through a field.
       checkbox.StartCheckStatus = ConfigParams.Instance.UseGore();
       checkbox.Checked = checkbox.StartCheckStatus;
	}
	
    void OnEnable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent += new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnDisable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent -= new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnChange(GUI3DOnCheckboxChangeEvent evt)
    {	     
        ConfigParams.Instance.SetGore(evt.Checked);
    }
}

public class ICloudCheckbox : MonoBehaviour
{
    GUI3DCheckbox checkbox;
	
	void Awake()
	{
		if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
	}
	
    void OnEnable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        // The box is checked only when cloud use is on and the user is authenticated; for example,
        // useCloud true while signed out shows unchecked.
        bool cloudActive = ConfigParams.Instance.useCloud;
        cloudActive = cloudActive && Social.localUser.authenticated;
        checkbox.StartCheckStatus = cloudActive;
        checkbox.Checked = checkbox.StartCheckStatus;
        checkbox.CheckboxChangeEvent += new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnDisable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent -= new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnChange(GUI3DOnCheckboxChangeEvent evt)
    {
        // The flag is stored before the connectivity check, so when offline it keeps the user's
        // choice and only an error popup appears.
        ConfigParams.Instance.useCloud = evt.Checked;
        // Check connection
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Authentication is started only when enabling cloud use while not already signed in.
            if (ConfigParams.Instance.useCloud && !Social.localUser.authenticated)
            {
                // No autenticado, tratar de autenticar
                Social.localUser.Authenticate(OnAuth);
            }
        }
        else
        {
            GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("Popups", "NoInternet", "!BAD_TEXT!"));                
        }
    }
	
	void OnAuth(bool authenticated)
	{
		// The authentication result overwrites both the flag and the box, so a failed sign-in
		// turns cloud use back off; success starts a game data sync.
		checkbox.Checked = ConfigParams.Instance.useCloud = authenticated;
		if (authenticated)
		{
			PlayerAccount.GameData.Sync(OnSync); 
		}
	}
		
	void OnSync(bool res)
	{ 
		Debug.Log("Sync res: " + res);
	}
}

public class IPodMusicCheckbox : MonoBehaviour
{
    GUI3DCheckbox checkbox;
	
	void Awake()
	{
		if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
       checkbox.StartCheckStatus = ConfigParams.Instance.useIpodMusic;
       checkbox.Checked = checkbox.StartCheckStatus;
	}
	
    void OnEnable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent += new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnDisable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent -= new GUI3DCheckbox.OnCheckboxChangeEvent(OnChange);
    }

    void OnChange(GUI3DOnCheckboxChangeEvent evt)
    {
        ConfigParams.Instance.useIpodMusic = evt.Checked;
        // Enabling opens the music picker, toggles playback and mutes game music. Disabling
        // toggles playback again and raises game music to 1 only when it is below 0.1, so a level
        // such as 0.5 is kept.
        if (ConfigParams.Instance.useIpodMusic)
        {
            AddMusic.ShowMusicSelector();
            AddMusic.PlayOrPause();
            SoundManager.Instance.MusicVolume = 0;
        }
        else
        {
            AddMusic.PlayOrPause();
            if (SoundManager.Instance.MusicVolume < 0.1f)
            {
                SoundManager.Instance.MusicVolume = 1;
            }
        }
    }    
	
	void Update()
	{
		// Rewritten every frame so the box follows useIpodMusic even when the music slider clears
		// it.
		checkbox.Checked = ConfigParams.Instance.useIpodMusic;
	}
}

public class LoginSocialCheckbox : MonoBehaviour
{
    GUI3DCheckbox checkbox;

    void OnEnable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        // Checked state reflects the current authentication on every enable.
        checkbox.Checked = Social.localUser.authenticated;
        checkbox.CheckboxChangeEvent += new GUI3DCheckbox.OnCheckboxChangeEvent(OnCheckboxChange);
    }

    void OnDisable()
    {
        if (checkbox == null)
        {
            checkbox = GetComponent<GUI3DCheckbox>();
        }
        checkbox.CheckboxChangeEvent -= new GUI3DCheckbox.OnCheckboxChangeEvent(OnCheckboxChange);
    }

    void OnCheckboxChange(GUI3DOnCheckboxChangeEvent evt)
    {       
        // Checking starts authentication only when SolnoLioSocial reports no Facebook login. When
        // offline, an error is shown and the box is unchecked again.
        if (evt.Checked && !SolnoLioSocial.Instance.IsFacebookLoggedIn())
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Social.localUser.Authenticate(OnAuth);
            }
            else
            {
                GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("Popups", "NoInternet", "!BAD_TEXT!"));               
                checkbox.Checked = false;
            }
        }
        else if (!evt.Checked && Social.localUser.authenticated)
        {
            ((SocialAndroid)Social.Active).Logout();
   			// After logout, game data is saved before MainMenu is reloaded.
   			PlayerAccount.GameData.Save(); 
			Loader.LoadLevel("MainMenu");
		}		
    }
    
    void OnAuth(bool res)
    {
        if (res)
        {
            OnLoginSuccess();
        }
        else
        {
            OnLoginFailed(string.Empty);
        }
    }

    void OnLoginSuccess()
    {
        Debug.Log("Login Success...");
		// The cast assumes the active local user is a GPSUser.
		OnRequestSuccess((Social.localUser	as GPSUser).UserData);
    }

    void OnLoginFailed(string obj)
    {
        checkbox.Checked = false;
        Debug.Log("Login Failed: " + obj);
        GUI3DPopupManager.Instance.ShowPopup("Error", "Couldn't login to Google+...");
    }

    void OnRequestSuccess(SocialUserData obj)
    {
		Debug.Log("Reading data...");
		GUI3DPopupManager.Instance.ShowPopup("Processing");
		// In-memory game data is replaced with a new FF_GameData, loaded and synced. OnSync then
		// refreshes shop items and reloads MainMenu whatever the sync result was.
		PlayerAccount.GameData = new FF_GameData();
		PlayerAccount.GameData.Load();
		PlayerAccount.GameData.Sync(OnSync); 	
	}

	void OnSync(bool res)
	{
		Shop.Instance.RefreshItems();
		Loader.LoadLevel("MainMenu");
	}

    void OnRequestFailed(string obj)
    {
        GUI3DPopupManager.Instance.ShowPopup("Error", "Couldn't request user info...");
    }
}

public class MusicVolume : MonoBehaviour
{
	GUI3DSlider slider;
    void OnEnable()
    {
		if(slider == null)
		{
			slider = GetComponent<GUI3DSlider>();
		}
		// The slider works in percent: a volume of 0.75 shows as progress 75, and progress 40 sets
		// a volume of 0.4.
		slider.Progress = (int)(SoundManager.Instance.MusicVolume * 100);
		slider.SliderValueChangedEvent += new GUI3DSlider.OnSliderValueChangedEvent(OnSliderChange);
    }

    void OnDisable()
    {
        if (slider == null)
        {
            slider = GetComponent<GUI3DSlider>();
        }
        slider.SliderValueChangedEvent -= new GUI3DSlider.OnSliderValueChangedEvent(OnSliderChange);
    }

    void OnSliderChange(GUI3DOnSliderValueChangedEvent evt)
    {
        SoundManager.Instance.MusicVolume = (float)evt.Value / 100;
        // Moving the slider turns off the iPod music option, which IPodMusicCheckbox then shows as
        // unchecked.
        ConfigParams.Instance.useIpodMusic = false;
    }
	
	void Update()
	{
		// Polled every frame so the slider follows volume changes made elsewhere, such as the iPod
		// checkbox setting 0 or 1.
		slider.Progress = (int)(SoundManager.Instance.MusicVolume * 100);
	}
}

public class PlayTutorial : MonoBehaviour
{
	GUI3DInteractiveObject button;
	
    void OnEnable()
    {
		if(button == null)
		{
			button = GetComponent<GUI3DInteractiveObject>();
		}
		button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DInteractiveObject>();
        }
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnRelease(GUI3DOnReleaseEvent evt)
    {		
		// Saves settings and sets the ForceTutorial preference to 1; this handler starts nothing
		// itself.
		ConfigParams.Instance.SaveSettings();
		PlayerPrefsWrapper.SetInt("ForceTutorial", 1);
	}
}
