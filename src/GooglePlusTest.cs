/*
 * Shows two buttons that call GooglePlusManager's Login and Logout when clicked.
 */
using UnityEngine;

public class GooglePlusTest : MonoBehaviour
{
	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 150, 70), "Login"))
			GooglePlusManager.Login();

		if (GUI.Button(new Rect(10, 100, 150, 70), "Logout"))
			GooglePlusManager.Logout();
	}
}
