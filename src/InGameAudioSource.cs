using UnityEngine;

public class InGameAudioSource : SMAudioSource 
{
	public SndIdInGame SndId;	
	private int playSoundDelay = 2;

	private void Awake()
	{
	}
	
	protected override void OnEnable() 
	{
		base.OnEnable();
		
		// OnEnable is first called before a level is loaded (not sure why, it should be attached to the non-recycle prefab, not the recycle item)
		// To prevent playing the sound before SoundManager is created, we use a delay to play in Update
		playSoundDelay = 2;
	}
	
	protected override void Update() 
	{
		base.Update();
		
		if (playSoundDelay >= 0)
		{
			--playSoundDelay;
			if (playSoundDelay == 0)
			{
				audio.Play();
				playSoundDelay = -1;
			}
		}
	}
	
	protected override int getSndIdInt()
	{
		return SndId.SndIdInt();
	}
}
