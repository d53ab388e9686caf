/*
 * An item that wanders (penguins, eskimos): it walks to random points within walkRadius of where
 * it was placed, waits between walkDelayMin and walkDelayMax seconds, and walks again. Subclasses
 * call UpdateWalkInsideRadius from their Update (StopWalking when something else takes over) and read walking and minDelayBetweenWalks for
 * their animation.
 */
using UnityEngine;

public class ItemWalkInsideRadius : Item
{
	[DataSerializable]
	public float walkRadius;
	[DataSerializable]
	public float walkSpeed;
	public float minDelayBetweenWalks = 1f;
	public float maxDelayBetweenWalks = 3f;
	public float turnSpeed = 360f;

	protected bool walking;
	private Vector3 origin;
	private Vector3 target;
	private float waitTime;

	public override void Serialize(DataSerializer dataSerializer)
	{
		base.Serialize(dataSerializer);
		dataSerializer.Serialize("walkRadius", ref walkRadius);
		dataSerializer.Serialize("walkSpeed", ref walkSpeed);
	}

	public override void LoadDefaultParameters()
	{
		base.LoadDefaultParameters();
		walkRadius = 4f;
		walkSpeed = 1.5f;
	}

	protected override void OnInit()
	{
		base.OnInit();
		origin = trans.position;
		target = origin;
		walking = false;
		waitTime = Random.Range(minDelayBetweenWalks, maxDelayBetweenWalks);
	}

	protected override void OnReset()
	{
		base.OnReset();
		walking = false;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// One step of the wander: waiting, or walking toward the current target and turning to face
	/// it.
	/// </summary>
	protected void UpdateWalkInsideRadius()
	{
		float dt = Time.deltaTime;
		if (!walking)
		{
			waitTime -= dt;
			if (waitTime <= 0f && walkRadius > 0f && walkSpeed > 0f)
			{
				Vector2 offset = Random.insideUnitCircle * walkRadius;
				target = origin + trans.right * offset.x + trans.forward * offset.y;
				target.y = origin.y;
				walking = true;
			}
			return;
		}

		Vector3 toTarget = target - trans.position;
		toTarget.y = 0f;
		float distance = toTarget.magnitude;
		if (distance < 0.1f)
		{
			walking = false;
			waitTime = Random.Range(minDelayBetweenWalks, maxDelayBetweenWalks);
			return;
		}
		Vector3 direction = toTarget / distance;
		trans.position += direction * Mathf.Min(distance, walkSpeed * dt);
		trans.rotation = MathUtils.RotateTowards(trans.rotation, Quaternion.LookRotation(direction, Vector3.up), turnSpeed * dt);
	}

	/// <summary>
	/// Stops where it is and waits before the next walk.
	/// </summary>
	protected void StopWalking()
	{
		walking = false;
		target = trans.position;
		waitTime = Random.Range(minDelayBetweenWalks, maxDelayBetweenWalks);
	}

	public override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(Application.isPlaying ? origin : transform.position, walkRadius);
	}
}
