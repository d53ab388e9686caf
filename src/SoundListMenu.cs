/// <summary>
/// Fills the inherited sound table for menus with five music segments and four GUI sounds through
/// AddSoundProp, using the same argument order as the in-game list.
/// </summary>
public class SoundListMenu : SoundList
{
	// Utilizar este metodo para crear la lista de sonidos
	// Los indices deben ser consecutivos y de 0 a numSounds-1
	protected override void InitSoundList()
	{
		// The menu music passes 35 and SND_MUSIC like the in-game music. Its seventh argument is
		// 16.16 for A, 48.5 for B and 10.75 for the C and D segments.
		AddSoundProp((int)SndIdMenu.SND_MUSIC_MENU_A				,	"M - Chiptune Menu - A"				, 1	, false	, SndType.SND_MUSIC	,35	,16.16f	, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MUSIC_MENU_B				,	"M - Chiptune Menu - B"				, 1	, false	, SndType.SND_MUSIC	,35	,48.5f	, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MUSIC_MENU_C1			,	"M - Chiptune Menu - C1"			, 1	, false	, SndType.SND_MUSIC	,35	,10.75f	, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MUSIC_MENU_C2			,	"M - Chiptune Menu - C2"			, 1	, false	, SndType.SND_MUSIC	,35	,10.75f	, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MUSIC_MENU_D				,	"M - Chiptune Menu - D"				, 1 , false	, SndType.SND_MUSIC	,35	,10.75f	, 5f	, 100f	);		
		AddSoundProp((int)SndIdMenu.SND_MENU_CLICK				,	"Click"								, 1 , false	, SndType.SND_GUI	,100,0		, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MENU_PURCHASE				,	"Purchase"							, 1 , false	, SndType.SND_GUI	,100,0		, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MENU_POP_IN				,	"PopUp-in"							, 1	, false	, SndType.SND_GUI	,100,0		, 5f	, 100f	);
		AddSoundProp((int)SndIdMenu.SND_MENU_POP_OUT			,	"PopUp-Out"							, 1	, false	, SndType.SND_GUI	,100,0		, 5f	, 100f	);
	}
}
