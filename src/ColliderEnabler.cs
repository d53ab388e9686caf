using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ColliderEnabler : MonoBehaviour
{
	public Collider[] colliders;
	public SphereCollider sphereCollider;
	
	private bool collidersEnabled = true;
	
	public void OnEnable()
	{
		if( MonoBehaviorSingleton<ItemPool>.Instance != null
		 && MonoBehaviorSingleton<ItemPool>.Instance.IsPreinstantiatingItems )
		{
			/*
				if this is happening, we will never get a message to enable colliders in this frame,
				so every item will be in the same state of colliders that they were when the market scene was created
			*/
			DisableColliders();
		}
		else if( Physics.CheckSphere(transform.position,sphereCollider.radius,(1 << 12) | (1 << 16)) )
			EnableColliders();
		else
			DisableColliders();
	}	
	
	public void Hit()
	{
		EnableColliders();
	}
	
	private void DisableColliders()
	{
		if(collidersEnabled)
		{
			collidersEnabled = false;

			for(int i = 0 ; i < colliders.Length ; i++)
			{
				colliders[i].enabled = false;
			}
			
			sphereCollider.enabled = true;
		}
	}
	
	private void EnableColliders()
	{
		if(!collidersEnabled)
		{
			collidersEnabled = true;

			for(int i = 0 ; i < colliders.Length ; i++)
			{
				colliders[i].enabled = true;
			}
			
			sphereCollider.enabled = false;
		}
	}
	
	public static void ActivateAllInRange(Vector3 position , float radius)
	{
		Collider[] hits = Physics.OverlapSphere(position,radius,(1 << 12) | (1 << 16));
		
		for(int i = 0 ; i < hits.Length ; i++)
		{
			ColliderEnabler colliderEnabler = hits[i].GetComponent<ColliderEnabler>();
			if(colliderEnabler != null)
				colliderEnabler.Hit();
		}
	}
}
