/*
 * Pauses the game through GameLogic when the button is released. A press of joystick button 11
 * counts as a release.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	private GUI3DInteractiveObject button;
	
	private void OnEnable()
	{
		// The button is fetched lazily, so both enable and disable find it.
		if (button == null)
		{
			button = GetComponent<GUI3DInteractiveObject>();
		}
		button.ReleaseEvent 	+= OnRelease;
	}

	private void OnDisable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DInteractiveObject>();
		}
		button.ReleaseEvent 	-= OnRelease;
	}

	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		MonoBehaviorSingleton<GameLogic>.Instance.Pause();
	}

	private void Update()
	{
		if (button != null && Input.GetKeyDown(KeyCode.Joystick1Button11))
		{
			button.OnRelease();
		}
	}
}
