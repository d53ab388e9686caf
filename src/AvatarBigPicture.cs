/*
 * When enabled, finds the GUI3DObject on this object, clears its size and reapplies the material
 * and UV from the current shop character's HD picture.
 */
using UnityEngine;

public class AvatarBigPicture : MonoBehaviour
{
	GUI3DObject obj;

	private void OnEnable()
	{
		if (obj == null)
		{
			obj = GetComponent<GUI3DObject>();
		}
		if (obj != null)
		{
			AvatarInfo avatar = Shop.Instance.GetCurrentCharacter();
		
			if (avatar != null)
			{
				obj.ObjectSize = Vector2.zero;
				GUI3DSkinType skinType = GUI3DGlobalParameters.Instance.GetSkinType(avatar.HdPictureGroup, avatar.HdPictureName);
				obj.RefreshMaterial(skinType);
				obj.RefreshUV();
			}
		}
	}
}
