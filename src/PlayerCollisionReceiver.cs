using UnityEngine;


public class PlayerCollisionReceiver : MonoBehaviour
{
	public float radius = 1f;

	public PlayerCollisionLayer collisionLayer;
	public Vector3 offset;

	public Vector3 position
	{
		get { return useFixedPosition ? fixedPosition : trans.TransformPoint(offset); }
	}

	private Transform trans;
	private bool detectionEnabled;
	private Vector3 fixedPosition;
	private bool useFixedPosition;


	public void Awake()
	{
		trans = transform;
	}

	public void OnEnable()
	{
		useFixedPosition = false;

		EnableDetection();
	}

	public void OnDisable()
	{
		useFixedPosition = false;

		DisableDetection();
	}


	public void EnableDetection()
	{
		if(!detectionEnabled)
		{
			detectionEnabled = true;

			if(CharHelper.GetAvatar() != null)
				CharHelper.GetAvatar().collisionBroadcaster.Register(this);
		}
	}

	public void DisableDetection()
	{
		if(detectionEnabled)
		{
			detectionEnabled = false;

			if(CharHelper.GetAvatar() != null)
				CharHelper.GetAvatar().collisionBroadcaster.Unregister(this);
		}
	}


	public void Hit()
	{
		// Huge hack. Pickups and Enemies need to have interactions defined through code
		// so a helper function in the item is called to spare making changes
		// to ALL of the level pickups. The definition of Item/Pickup might merit review.
		Item itemScript = GetComponent<Item>();
		if(itemScript)
		{
			itemScript.HitByAvatar( CharHelper.GetAvatar(), null );
		}
		else
		{
			BroadcastMessage("OnPlayerCollision", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void EnableFixedPosition()
	{
		fixedPosition = trans.TransformPoint(offset);
		useFixedPosition = true;
	}

	public void DisableFixedPosition()
	{
		useFixedPosition = false;
	}


	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere( transform.TransformPoint(offset), radius );
	}
}
