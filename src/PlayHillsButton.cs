/*
 * Selects Frozen Lane on Easy whenever the transitions check runs, then always allows the
 * transitions.
 */
using UnityEngine;

public class PlayHillsButton : GUI3DButtonActivateTransitions {
    protected override bool CheckIfEnabled() {
        LevelStartPreferences.SelectLocation(LocationType.FrozenLane, DifficultyType.Easy);
        return true;
    }
}
