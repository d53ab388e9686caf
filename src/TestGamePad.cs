/*
 * Lists pressed key codes from None up to but excluding Joystick4Button19, plus any nonzero
 * Horizontal or Vertical axis, in a text area; Clear empties it.
 */
using UnityEngine;

public class TestGamePad : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	string str = string.Empty;
	
	void OnGUI()
	{
		for(KeyCode key = KeyCode.None ; key < KeyCode.Joystick4Button19 ; ++key )
		{
			if( Input.GetKeyDown(key) )
				str += key.ToString() + "\n";
		}

		if(Input.GetAxis("Horizontal")!=0)str+="Horizontal\n";
		if(Input.GetAxis("Vertical")!=0)str+="Vertical\n";
		GUI.TextArea(new Rect(10,10,800,480),str);
		
		if( GUI.Button(new Rect(10,500,150,75), "Clear") )
			str = string.Empty;
	}
}
