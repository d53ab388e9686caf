using UnityEngine;

public class PlayMusic : MonoBehaviour 
{
	public SndIdMenu Intro;
	public SndIdMenu Loop;
	
	private bool musicStarted;
	// Use this for initialization
	void Start () 
	{  
		musicStarted = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if( !musicStarted )
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(Intro.SndIdInt(), Loop.SndIdInt());
			musicStarted = true;
		}
	}
}
