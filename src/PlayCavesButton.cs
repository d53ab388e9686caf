/*
 * Selects Icy Caves on Easy whenever the transitions check runs, then always allows the
 * transitions.
 */
using UnityEngine;

public class PlayCavesButton : GUI3DButtonActivateTransitions {
    protected override bool CheckIfEnabled() {
        LevelStartPreferences.SelectLocation(LocationType.IcyCaves, DifficultyType.Easy);
        return true;
    }
}
