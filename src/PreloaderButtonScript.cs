/*
 * Draws one large button that loads the "Startup" scene when pressed.
 */
using UnityEngine;

public class PreloaderButtonScript : MonoBehaviour {
	
	public void OnGUI()
	{
		if(GUI.Button(new Rect(0, 0, 400, 400), "Start Game"))
		{
			Application.LoadLevel("Startup");
		}
	}
}
