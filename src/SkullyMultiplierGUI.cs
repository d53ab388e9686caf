/*
 * On enable, writes "x" plus the Shop's upgrade value for 110, truncated to an int. The text is
 * left empty when that value is 1 or less, and left untouched when the Shop is unavailable.
 */
using UnityEngine;

public class SkullyMultiplierGUI : MonoBehaviour
{
	private GUI3DText text;

	private void OnEnable()
	{
		if (text == null)
		{
			text = GetComponent<GUI3DText>();
		}
		if (MonoBehaviorSingletonCreate<Shop>.IsAvailable() && text != null)
		{
			text.Text = string.Empty;
			int multiplier = (int) MonoBehaviorSingletonCreate<Shop>.Instance.GetItemUpgradeVal(110, 0f);
			if (multiplier > 1)
			{
				text.Text = "x" + multiplier;
			}
		}
	}
}
