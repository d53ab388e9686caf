/*
 * The head of a character prefab: the parts CharBuilder fits it by (bind points for the body, the
 * hat and the scarf, the neck bone), its meshes, the head animator controllers of the menu and the
 * intro, and how it is scaled and raised when shown in the GUI. Clean removes the bind point
 * markers once the head is built, as AvatarBody.Clean does for the body.
 */
using UnityEngine;

public class AvatarHead : MonoBehaviour
{
	public Transform mesh;
	public Transform teeth;
	public Transform headBindPoint;
	public Transform hatBindPoint;
	public Transform scarfBindPoint;
	public Transform neckBone;
	public GameObject neckGore;
	public GameObject[] hatConflictedObjects = new GameObject[0];
	public RuntimeAnimatorController mainMenuController;
	public RuntimeAnimatorController introController;
	public float colliderRadius = 0.25f;
	public float guiScale = 1.0f;
	public float guiVerticalOffset = 0.0f;

	[HideInInspector]
	public GameObject hatInstance;
	[HideInInspector]
	public bool canPreview = true;

	public void Clean()
	{
		DestroyHelper(headBindPoint);
		DestroyHelper(hatBindPoint);
		DestroyHelper(scarfBindPoint);
	}

	private void DestroyHelper(Component c)
	{
		if (c)
		{
			GameObject.Destroy(c.gameObject);
		}
	}
}
