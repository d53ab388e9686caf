// Stand-in for the iPod music plug-in (AddMusic): there is no device music library here. The
// selector shows nothing, and PlayOrPause only toggles whether the player's own music would play.
using UnityEngine;

public class AddMusic
{
	/// <summary>Whether the player's own music is playing.</summary>
	public static bool Playing { get; private set; }

	public static void ShowMusicSelector()
	{
		Debug.Log("AddMusic: no music library to choose from");
	}

	public static void PlayOrPause()
	{
		Playing = !Playing;
	}
}
