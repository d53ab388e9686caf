/*
 * Pulses localScale: it grows from StartScale with rising speed until any axis reaches EndScale.
 * There it snaps to EndScale and reverses at MaxSpeed, and Acceleration then turns it back toward
 * growth. There is no lower bound on the scale.
 */
using UnityEngine;

public class MarkerScaler : MonoBehaviour
{
	public Vector3 StartScale = Vector3.one;

	public Vector3 EndScale = new Vector3(1.5f, 1.5f, 1.5f);

	public float Acceleration = 1f;

	public Vector3 MaxSpeed = Vector3.one;

	private Vector3 speed;

	private Vector3 scale;

	private void OnEnable()
	{
		// The first assignment is overwritten, so scale always restarts at StartScale, while speed
		// carries over between enables.
		this.scale = this.transform.localScale;
		this.scale = this.StartScale;
	}

	private void Update()
	{
		this.speed += Vector3.one * this.Acceleration * Time.deltaTime;
		this.scale += this.speed * Time.deltaTime;
		if (this.scale.x >= this.EndScale.x || this.scale.y >= this.EndScale.y || this.scale.z >= this.EndScale.z)
		{
			this.scale = this.EndScale;
			this.speed = -this.MaxSpeed;
		}
		this.transform.localScale = this.scale;
	}
}
