using UnityEngine;

public class SelectCharacterPanel : MonoBehaviour
{
	public GUI3DObject Characters;
	public GUI3DObject SelectType;

	void OnEnable()
	{
		if (Characters != null && SelectType != null)
		{//doing this in the panel level and not in the button becase the screen needs to be reset every time it appears
			if (Characters.gameObject.activeSelf == true)
			{
				Characters.gameObject.SetActive(false);
				SelectType.gameObject.SetActive(true);
			}
		}
	}
}
