/*
 * Makes a character blink by swapping two renderers, the open-eyes one and the closed-eyes one.
 * Update counts timeToBlink down in both states. The eyes stay open for a random span between
 * OpenEyesMinTimer and OpenEyesMaxTimer, then stay closed for ClosedEyesTimer, and the cycle
 * repeats.
 */
using UnityEngine;

public class EyesBlinking : MonoBehaviour
{
	public Renderer OpenEyes;
	public Renderer ClosedEyes;
	public float OpenEyesMinTimer = 0.5f;
	public float OpenEyesMaxTimer = 2f;
	public float ClosedEyesTimer = 0.1f;
	
	private bool openedState = true;
	private float timeToBlink;
	
	private void Awake()
	{
		// The float overload of Random.Range can return either bound, so the first open span is
		// 0.5 to 2 seconds with the defaults.
		timeToBlink = Random.Range (OpenEyesMinTimer, OpenEyesMaxTimer);
		OpenEyes.enabled = true;
		ClosedEyes.enabled = false;
	}
	
	private void Update()
	{
		if (openedState == true) {
			timeToBlink -= Time.deltaTime;
			if (timeToBlink <= 0) {
				openedState = false;
				OpenEyes.enabled = false;
				ClosedEyes.enabled = true;
				timeToBlink = ClosedEyesTimer;
			}
		} else {
			timeToBlink -= Time.deltaTime;
			if (timeToBlink <= 0) {
				openedState = true;
				OpenEyes.enabled = true;
				ClosedEyes.enabled = false;
				timeToBlink = Random.Range (OpenEyesMinTimer, OpenEyesMaxTimer);
			}
		}
	}
}
