/*
 * On load, clears the location-changed flag and any selected mob or versus match from the level
 * start preferences.
 */
using UnityEngine;

public class ResetLevelPreferences : MonoBehaviour {
    private void Awake() {
        LevelStartPreferences.ResetLocationChangedFlag();
        LevelStartPreferences.ClearMob();
        LevelStartPreferences.ClearVersus();
    }
}
