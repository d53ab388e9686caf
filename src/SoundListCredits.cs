/// <summary>
/// Sound list for the credits screen, registering an intro music track, a looping music track and a
/// click effect at indices 0 to 2.
/// </summary>
public class SoundListCredits : SoundList
{
	protected override void InitSoundList()
	{
		AddSoundProp( 0, "SuperFallingFred Intro Credits", 1, false,  
						 SndType.SND_MUSIC, 35, 0, 5, 100);
		AddSoundProp( 1, "SuperFallingFred Loop Credits", 1, true,  
						 SndType.SND_MUSIC, 35, 0, 5, 100);
		AddSoundProp( 2, "Click", 1, false,  
					     SndType.SND_FX, 100, 0, 5, 100);
	}
	
}
