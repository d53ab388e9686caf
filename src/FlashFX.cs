/*
 * A singleton full-screen flash. StartOverlay shows the renderer tinted with a colour and widens
 * the parent camera's field of view by 60 degrees. Each Update fades the tint's alpha from 1 to 0
 * and narrows the view back over the transition length, then hides the renderer. Reset ends a
 * running flash at once and restores the saved field of view.
 */
using UnityEngine;

public class FlashFX : MonoBehaviorSingleton<FlashFX>
{
	private Color overlayColor;
	private float timeCounter;
	private Material overlayMaterial;
	private float transitionLength = 1f;
	private Camera cam;
	private float originalFov;
	private	bool activeTransition;
	
	protected override void Initialize()
	{
		overlayMaterial = renderer.sharedMaterial;
		this.renderer.enabled = false;
	}
	
	public void StartOverlay(Color c, float transitionLegnth)
	{
		this.overlayColor = c;
		transitionLength = transitionLegnth;
		timeCounter = 0;
		this.renderer.enabled = true;
		cam = transform.parent.camera;
		originalFov = cam.fov;
		activeTransition = true;
	}
	
	public void Update()
	{
		if(activeTransition)
		{
			timeCounter += Time.deltaTime;
			// Example: with a length of 0.5, at 0.25 s this gives 0.5, so alpha is 0.5 and the
			// field of view is 30 degrees above the saved value.
			float colorPct 	= 	1f - Mathf.Clamp01(timeCounter / transitionLength);
			overlayMaterial.SetColor("_TintColor", new Color(overlayColor.r, overlayColor.g, overlayColor.b, colorPct));
			cam.fov = originalFov + 60 * colorPct;
				
			if(timeCounter > transitionLength)
			{
				renderer.enabled = false;
				activeTransition = false;
			}
		}
	}
	
	public void Reset()
	{
		// The field of view is restored only while a flash runs, because cam and originalFov are
		// set only by StartOverlay.
		if(activeTransition) cam.fov = originalFov;
		this.renderer.enabled = false;
		activeTransition = false;
	}
}
