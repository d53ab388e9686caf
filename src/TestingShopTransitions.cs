/*
 * Uses the assigned or same-object GUI3DTransitionManager to register a GUI-to-GUI2 transition and
 * a restore transition back.
 */
using UnityEngine;

public class TestingShopTransitions : MonoBehaviour {
	public GUI3DTransitionManager TransitionManager;
	
	// Use this for initialization
	void Start () {
		if(TransitionManager==null)
			TransitionManager=GetComponent<GUI3DTransitionManager>();
		TransitionManager.AddTransition("GUI","GUI2","GoGui",true,true,true);
		TransitionManager.AddRestoreTransition("GUI2","Back",true,true);
	}
}
