/*
 * The kind of a registered sound. Music follows the music volume and is never paused with the
 * effects; every other kind follows the effects volume. An often-played effect keeps one voice:
 * playing it again restarts it instead of stacking a second copy.
 */
using UnityEngine;

public enum SndType
{
	SND_MUSIC,
	SND_GUI,
	SND_FX,
	SND_FX_OFTEN,
	SND_AVATAR
}
