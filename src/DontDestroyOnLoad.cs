/*
 * Calls Unity's DontDestroyOnLoad on itself in Awake so it survives scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	private void Awake(){
		DontDestroyOnLoad(this);
	}
}
