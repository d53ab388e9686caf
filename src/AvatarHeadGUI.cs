/*
 * Builds a copy of the player's head under this object's parent for the GUI portrait. The copy is
 * turned 180 degrees, raised by its GUI offset and moved onto layer 9. Its head animation and
 * AvatarHead components are then removed, and GetHeadAnimator looks up the Animator on what
 * remains.
 */
using UnityEngine;

public class AvatarHeadGUI : MonoBehaviorSingletonGUI3D<AvatarHeadGUI>
{
	public GameObject	head;

	public void Rebuild()
	{
		if (head)
		{
			// Destroy is deferred to the end of the frame, so the old head still exists while the
			// new one is built.
			Destroy(head);
			head = null;
		}

		CreateHead();
	}

	protected override void Initialize()
	{
		CreateHead();
	}

	private void CreateHead()
	{
		AvatarHead avatarHead = CharBuilder.Instance.BuildHead(transform.parent, transform, CharHelper.GetAvatar().playerMaterial, true);
		avatarHead.transform.localRotation = avatarHead.transform.localRotation * Quaternion.Euler(Vector3.up * 180);

		LayerUtils.SetLayerRecursively(avatarHead.transform, 9);
		avatarHead.transform.localPosition = avatarHead.transform.localPosition + Vector3.up * avatarHead.guiVerticalOffset;
		head = avatarHead.gameObject;

		PlayerAvatarHeadAnimation headAnimation = avatarHead.GetComponent<PlayerAvatarHeadAnimation>();
		if (headAnimation)
		{
			GameObject.Destroy(headAnimation);
		}

		avatarHead.Clean();
		GameObject.Destroy(avatarHead);
	}

	public Animator	GetHeadAnimator()
	{
		if(head)
			return head.GetComponent<Animator>();
		else
			return	null;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, 10);
	}
}
