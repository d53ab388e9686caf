/*
 * A list of named menu transitions, put on the GUI3DManager's object; GUI3DTransitionManager.Init
 * calls LoadList once so that the list registers its transitions. This base registers none:
 * subclasses override LoadList with their Add* calls.
 */
using UnityEngine;

public class GUI3DTransitionList : MonoBehaviour
{
	public virtual void LoadList(GUI3DTransitionManager TransitionManager)
	{
	}
}
