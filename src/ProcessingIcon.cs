/*
 * Animates the icon by scaling its x with a sine of time at 6 rad/s; negative values mirror it.
 */
using UnityEngine;

public class ProcessingIcon : MonoBehaviour
{
	private float scaleX = 1;
	
	private void Start()
	{
		scaleX = transform.localScale.x;
	}
	
	private void Update()
	{
		Vector3 scale = transform.localScale;
		scale.x = scaleX * Mathf.Sin(Time.time * 6);
		transform.localScale = scale;
	}
}
