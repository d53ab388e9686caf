using UnityEngine;

/// <summary>
/// Disables the renderer of this GameObject when it gets enabled, and enables it again
/// once the player gets within maxDistance of it.
/// </summary>
public class ActivateGameObjectBasedOnDistance : MonoBehaviour
{
	public float maxDistance = 50.0f;
	
	/*Auto-Referenced values*/
	Transform		playerTransform;
	Transform		transf;
	
	private void Start()
	{
		playerTransform = CharHelper.GetPlayerTransform();
		transf = transform;
	}
	
	private void OnEnable() 
	{
		renderer.enabled = false;
	}
	
	private void Update()
	{
		if(!renderer.enabled)
		{
			if(playerTransform != null && Vector3.Distance(playerTransform.position, transf.position) <= maxDistance)
			{
				renderer.enabled = true;
			}
		}
		
	}
}
