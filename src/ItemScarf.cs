/*
 * Unparents two bone objects at start so this object's transform no longer carries them, and
 * destroys both when this component is destroyed.
 */
using UnityEngine;

public class ItemScarf : MonoBehaviour {

	public GameObject bone2 = null;
	public GameObject bone3 = null;
	public Material lowQualityMaterial;
	public Material highQualityMaterial;
	public Renderer meshRenderer;

	void	Start() {
		bone2.transform.parent = null;
		bone3.transform.parent = null;
	}

	public void OnDestroy()
	{
		UnityEngine.Object.Destroy(bone2);
		UnityEngine.Object.Destroy(bone3);
	}
}
