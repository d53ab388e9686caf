/*
 * Adds a gore setting to the shared config: it loads from player prefs with gore on by default,
 * saves as 1 or 0, and UseGore reports false whenever DEACTIVATE_GORE is true.
 */
using UnityEngine;

public class FF_ConfigParams : ConfigParams
{
  public const bool DEACTIVATE_GORE	= false;		// Set to true to remove completely the GORE effects.
  
  private bool useGore;

  public override void SaveSettings()
  {
    base.SaveSettings();

    PlayerPrefsWrapper.SetInt("UseGore", (useGore) ? 1 : 0);
  }

  public void SetGore(bool gore)
  {
    useGore = gore;
  }

  public bool UseGore()
  {
    return useGore && !DEACTIVATE_GORE;
  }

  public override void LoadSettings()
  {
    base.LoadSettings();

    useGore = PlayerPrefsWrapper.GetInt("UseGore", 1) == 1;
  }
}
