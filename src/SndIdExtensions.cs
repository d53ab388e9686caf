/*
 * The plain number of a sound id, as the int-based SoundManager calls (PlayMusic) and
 * SMAudioSource take it: the index of the sound in its list.
 */
using UnityEngine;

public static class SndIdExtensions
{
	public static int SndIdInt(this SndIdInGame id)
	{
		return (int)id;
	}

	public static int SndIdInt(this SndIdMenu id)
	{
		return (int)id;
	}
}
