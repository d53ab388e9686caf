/*
 * Registers, at Start, a load-scene transition from MoreGames to the MainMenu scene on the
 * assigned or sibling transition manager.
 */
using UnityEngine;

public class MoreGamesTransitions : MonoBehaviour
{
    public GUI3DTransitionManager TransitionManager;

    private void Start()
    {
        if (TransitionManager == null) TransitionManager = GetComponent<GUI3DTransitionManager>();

        TransitionManager.AddLoadSceneTransition("MoreGames", "LoadMainMenu", true, "MainMenu", true, true, true);
    }
}
