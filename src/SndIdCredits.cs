/*
 * The ids of the credits sounds, as SoundListCredits registers them (0, 1 and 2): the music's intro,
 * the loop that follows it, and the click.
 */
using UnityEngine;

public enum SndIdCredits
{
	SND_MUSIC_CREDITS_INTRO = 0,
	SND_MUSIC_CREDITS_LOOP = 1,
	SND_CREDITS_CLICK = 2
}
