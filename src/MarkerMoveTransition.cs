/*
 * A transition that moves the object in a straight line from Origin to Dest over TimeToEnd
 * seconds, with z ignored. Callers set SetValues first and then Reset or StartIntroTransition.
 * Positions may be rescaled once to the screen size. The move ends when the distance to Dest
 * starts growing, at which point the object snaps to Dest and enters Show.
 */
using UnityEngine;

public class MarkerMoveTransition : GUI3DTransition
{
	public Vector3 Origin;

	public Vector3 Dest;

	public float TimeToEnd = 1f;

	private float lastDistance;

	private Vector3 pos;

	private Vector3 diff;

	private Vector3 speed;

	private bool adjusted;

	protected override void Awake()
	{
		base.Awake();
	}

	private void AdjustPositions()
	{
		// The adjusted flag limits scaling to once per SetValues, which clears it.
		if (this.adjusted || this.panel == null)
		{
			return;
		}
		this.adjusted = true;
		if (this.panel.AutoAdjustPosition)
		{
			// For example, Origin.x 100 with ReferenceScreenWidth 1024 on a 2048-wide screen
			// becomes 200.
			this.Origin.x = this.Origin.x / this.panel.ReferenceScreenWidth * (float)Screen.width;
			this.Origin.y = this.Origin.y / this.panel.ReferenceScreenHeight * (float)Screen.height;
			this.Dest.x = this.Dest.x / this.panel.ReferenceScreenWidth * (float)Screen.width;
			this.Dest.y = this.Dest.y / this.panel.ReferenceScreenHeight * (float)Screen.height;
		}
	}

	protected override void OnResetTransition()
	{
		this.AdjustPositions();
		this.transform.localPosition = this.Origin;
		this.pos = this.Origin;
		this.diff = this.Dest - this.pos;
		this.diff.z = 0f;
		this.lastDistance = this.diff.sqrMagnitude;
		// If TimeToEnd is not positive, speed keeps its previous value.
		if (this.TimeToEnd > 0f)
		{
			this.speed = this.diff / this.TimeToEnd;
		}
		this.transform.localPosition = this.pos;
	}

	protected override void OnStartTransition()
	{
		this.Reset();
		this.CurrentState = GUI3DTransition.States.Intro;
	}

	protected override void OnStopTransition()
	{
	}

	protected override void OnUpdate()
	{
		// The object moves only in the transitional states, not in Hide or Show.
		if (this.CurrentState != GUI3DTransition.States.Hide && this.CurrentState != GUI3DTransition.States.Show)
		{
			this.pos += this.speed * this.deltaTime;
			this.diff = this.Dest - this.pos;
			this.diff.z = 0f;
			float sqrMagnitude = this.diff.sqrMagnitude;
			// A growing squared distance means the last step passed Dest, so the position is
			// snapped to Dest rather than left to overshoot.
			if (this.lastDistance < sqrMagnitude)
			{
				this.CurrentState = GUI3DTransition.States.Show;
				this.pos = this.Dest;
				this.StopTransition();
			}
			else
			{
				this.lastDistance = sqrMagnitude;
			}
			this.transform.localPosition = this.pos;
		}
	}

	public void SetValues(Vector3 origin, Vector3 dest)
	{
		this.Origin = origin;
		this.Dest = dest;
		this.adjusted = false;
		this.Origin.z = 0f;
		this.Dest.z = 0f;
		this.transform.localPosition = this.Origin;
		this.pos = this.Origin;
	}
}
