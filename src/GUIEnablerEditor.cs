/*
 * Forces the object inactive on Awake when enabledInEditor is set, and active otherwise.
 */
using UnityEngine;

public class GUIEnablerEditor : MonoBehaviour
{
	public bool enabledInEditor = false;
	
	public void Awake()
	{
		if (enabledInEditor)
			gameObject.SetActive(false);
		else
			gameObject.SetActive(true);
	}
}
