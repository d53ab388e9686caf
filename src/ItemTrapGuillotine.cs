/*
 * A guillotine blade that drops in local space when activated, stretching a rope to follow it. It
 * stops where a downward raycast from hitPoint finds something, or after maxFallingHeight. The
 * blade is on layer 15 only while it falls.
 */
using UnityEngine;

public class ItemTrapGuillotine : ItemActivable
{
	public Transform guillotine;
	public Transform rope;
	
	public Transform hitPoint;
	
	Vector3 startingGuillotinePosition;
	float height = 0f;
	float targetHeight = 0f;
	public float ropeHeight = .36f;
	public float fallingSpeed = 90f;
	public float maxFallingHeight = 200f;
	
	public override void Awake()
	{
		base.Awake();
		startingGuillotinePosition = guillotine.localPosition;
	}

	protected override void OnItemActivated()
	{
		RaycastHit hit;
		
		if(Physics.Raycast(hitPoint.position, -transform.up, out hit, maxFallingHeight, 10240))
		{
			// The world distance is divided by the object's Y scale to give local units. A 20-unit
			// drop at scale 2 gives a targetHeight of 10.
			targetHeight = (hit.point - hitPoint.position).magnitude / transform.localScale.y;
		}
		else
		{
			targetHeight = maxFallingHeight;
		}
		
		guillotine.gameObject.layer = 15;
	}
	
	protected override void OnInit ()
	{
		base.OnInit();
		guillotine.localPosition = startingGuillotinePosition;
		rope.localScale = Vector3.one;
		height = 0f;
		guillotine.gameObject.layer = 0;
	}
	
	protected override void OnItemActivableUpdate ()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		if(itemActive && height < targetHeight)
		{
			height = Mathf.MoveTowards(height, targetHeight, Time.deltaTime * fallingSpeed);
			guillotine.localPosition = startingGuillotinePosition - Vector3.up * height;
			// The rope's Z scale is height divided by ropeHeight. For example, 0.72 / 0.36
			// stretches it to 2.
			rope.localScale = new Vector3(1, 1, height / ropeHeight);
			if(height >= targetHeight)
			{
				this.PlayFxIfPlayerClose<SndIdInGame>(SndIdInGame.SND_GUILLOTINE_HIT_GROUND, 100);
				guillotine.gameObject.layer = 0;
			}
		}
	}
}
