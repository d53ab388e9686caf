/*
 * The ids of the main menu sounds, as SoundListMenu registers them: each value is the index of its
 * sound in that list. Id 0 is the intro of the menu music, the one an empty intro slot of
 * MainMenuMusicMgr holds. SND_NONE stands for no sound.
 */
using UnityEngine;

public enum SndIdMenu
{
	SND_NONE = -1,

	SND_MUSIC_MENU_A = 0,
	SND_MUSIC_MENU_B,
	SND_MUSIC_MENU_C1,
	SND_MUSIC_MENU_C2,
	SND_MUSIC_MENU_D,
	SND_MENU_CLICK,
	SND_MENU_PURCHASE,
	SND_MENU_POP_IN,
	SND_MENU_POP_OUT
}
