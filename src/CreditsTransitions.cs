/*
 * Registers a scene transition on start, from the Credits screen's Back control to the MainMenu
 * scene. It uses the GUI3DTransitionManager set in the inspector or, if none is set, the one on
 * this object.
 */
using UnityEngine;


/// <summary>
/// This class provides an interface to launch load-level transitions
/// (that is, main menu completely replaced by a new level). For
/// transitions between levels of the same type use TunnelTransitions.
/// </summary>
public class CreditsTransitions : MonoBehaviour {

    public GUI3DTransitionManager TransitionManager;

	// Use this for initialization
	void Start () {
        if(TransitionManager == null)
            TransitionManager = GetComponent<GUI3DTransitionManager>();

        TransitionManager.AddLoadSceneTransition("Credits", "Back", true, "MainMenu", true, true, true);
	}
}
