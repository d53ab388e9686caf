/*
 * The ids of the interface sounds that no scene's own list holds. They are played through
 * SoundManager.PlayGui and sound only while a SoundListGUI is active; no such list is written yet,
 * so for now they are silent.
 */
using UnityEngine;

public enum SndIdGUI
{
	SND_MISSION_SCORE = 0
}
