/*
 * Copies the assigned main camera's field of view, position and rotation onto this object's camera
 * at Start and on every Update, so the two views stay aligned.
 */
using UnityEngine;

public class ReplicateCameraMovement : MonoBehaviour 
{
	public Camera MainCamera;
	private Camera guiCamera;
	
	void Start () 
	{
		guiCamera = GetComponent<Camera>();
		guiCamera.fov = MainCamera.fov;
		guiCamera.transform.position = MainCamera.transform.position;
		guiCamera.transform.rotation = MainCamera.transform.rotation;
	}
	
	void Update () 
	{	
		guiCamera.fov = MainCamera.fov;
		guiCamera.transform.position = MainCamera.transform.position;
		guiCamera.transform.rotation = MainCamera.transform.rotation;
	}
}
