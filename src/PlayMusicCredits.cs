/*
 * Holds two credits sound IDs and a flag that starts false and becomes true on the first Update.
 */
using UnityEngine;


public class PlayMusicCredits : MonoBehaviour {
	
    public SndIdCredits Intro;
    public SndIdCredits Loop;
    private bool musicStarted;

	// Use this for initialization
	void Start () {
        musicStarted = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!musicStarted)
        {
            musicStarted = true;
        }
	}
}
