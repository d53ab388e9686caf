/*
 * Shows a nitro gauge while the avatar has fuel and hides it when the fuel is empty. The indicator
 * slides between two local z positions according to the fuel amount.
 */
using UnityEngine;

public class NitroGUI : MonoBehaviour
{
	public GUI3DObject NitroIndicator;
	public float Position1;
	public float Position2;

	private GUI3DTransition transition;
	private float lastNitroFuel;
	private float diff;
	private Vector3 position;

	public void Awake()
	{
		transition = GetComponent<GUI3DTransition>();
		lastNitroFuel = 0f;
		diff = Position2 - Position1;
		position = NitroIndicator.transform.localPosition;
	}

	public void Update()
	{
		PlayerAvatar player = CharHelper.GetAvatar();
		if (!player) return;

		if (player.flags.nitroFuel > 0f)
		{
			transition.StartIntroTransition();
			ShowNitro(player.flags.nitroFuel);
		}
		else
		{
			transition.StartOutroTransition();
		}
	}

	private void ShowNitro(float nitroFuel)
	{
		if (nitroFuel != lastNitroFuel)
		{
			lastNitroFuel = nitroFuel;
			// Fuel is read on a 0 to 100 scale. With Position1 0, Position2 10 and fuel 40, z
			// becomes 4.
			position.z = Position1 + diff * nitroFuel/100f;
			NitroIndicator.transform.localPosition = position;
		}
	}
}
