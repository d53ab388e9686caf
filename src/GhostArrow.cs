/*
 * Rescales the arrow model every frame so it keeps a constant on-screen size.
 */
using UnityEngine;

public class GhostArrow : MonoBehaviour
{
	public GameObject model;
	Transform modelTrans;

	Camera playerCamera;
	Transform playerCameraTransform;
	
	public float arrowViewportSize = 0.1f;
	
	public void Awake()
	{
		modelTrans = model.transform;
		
		playerCamera = MonoBehaviorSingleton<CameraFollowPlayer>.Instance.camera;
		playerCameraTransform = playerCamera.transform;
	}
	
	public void Update()
	{
		var distance = (playerCameraTransform.position - modelTrans.position).magnitude;
		
		// Two viewport points at the model's depth, arrowViewportSize apart vertically, give the
		// world length of that fraction of screen height, which is used as the uniform scale.
		var v1 = playerCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, distance));
		var v2 = playerCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f + arrowViewportSize, distance));
		modelTrans.localScale = Vector3.one * (v1 - v2).magnitude;
	}
}
