/*
 * Slides the object along local x, from StartPos with growing speed toward EndPos. At EndPos the
 * position is clamped and the speed is set to MaxSpeed heading back, while Acceleration keeps
 * pulling it forward again. Invert mirrors the positions and the direction.
 */
using UnityEngine;

public class MarkerHorizontal : MonoBehaviour
{
	public float StartPos = -310f;

	public float EndPos = -210f;

	public float Acceleration = 100f;

	public float MaxSpeed = 500f;

	public bool Invert;

	private float speed;

	private Vector3 pos;

	private void OnEnable()
	{
		this.pos = this.transform.localPosition;
		// Only x is driven; y and z stay as they were on enable. With the defaults and Invert, the
		// object starts at 310 and turns at 210.
		this.pos.x = this.StartPos * ((!this.Invert) ? 1f : -1f);
	}

	private void Update()
	{
		this.speed += this.Acceleration * ((!this.Invert) ? 1f : -1f) * Time.deltaTime;
		this.pos.x += this.speed * Time.deltaTime;
		if (this.Invert)
		{
			if (this.pos.x <= -this.EndPos)
			{
				this.pos.x = -this.EndPos;
				this.speed = this.MaxSpeed;
			}
		}
		else if (this.pos.x >= this.EndPos)
		{
			this.pos.x = this.EndPos;
			this.speed = -this.MaxSpeed;
		}
		this.transform.localPosition = this.pos;
	}
}
