/*
 * Spins a ring of terrain segments about their X axis so the ground seems to roll without end.
 * Segments sit angleBetweenSegments apart. When the angle passes two gaps, the lead segment moves
 * to the back of the list and the angle drops by one gap. Each frame it also fades the scene
 * materials, the credits foreground materials and the camera background to suit the menu state.
 * MainMenuPlayer adds the rider's materials to both lists at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopTerrain : MonoBehaviour
{
	public Transform[] segments;
	
	public List<Material> sceneMaterialsToTint;
	public List<Material> creditsFGMaterials;
	
	public Camera cameraToTint;
	
	public float angleBetweenSegments = 22.2f;
	public float rotationSpeed = 22f;
	public float blackBrightness = 0.2f;
	public float tintSpeed = 1f;
	
	/// <summary>
	/// Working order of the segments; reordering this list, not the inspector array, is what
	/// recycles them.
	/// </summary>
	List<Transform> segmentsLoop = new List<Transform>();

	float angle;
	float brightness = 1f;
	
	/// <summary>
	/// Background colour captured in Awake; the tint lerps toward it at full brightness.
	/// </summary>
	Color32 startingCameraColor;
	
	public void Awake()
	{
		for (int i=0;i<segments.Length;i++)
		{
			segmentsLoop.Add(segments[i]);
		}

		// Starting at one gap puts the first segment at that angle and the second at zero.
		angle = angleBetweenSegments;
		if (cameraToTint)
		{
			startingCameraColor = cameraToTint.backgroundColor;
		}
		UpdateRotation();
		UpdateTint();
	}
	
	// Update is called once per frame
	public void Update()
	{
		UpdateRotation();
		UpdateTint();
	}
	
	void UpdateRotation()
	{
		angle += rotationSpeed * Time.deltaTime;
		for (int i=0;i<segmentsLoop.Count;i++)
		{
			// Segment i trails the lead by i gaps. For example, angle 30 with a gap of 22.2 gives
			// 30, 7.8 and -14.4.
			segmentsLoop[i].localRotation = Quaternion.Euler(angle - angleBetweenSegments * i, 0, 0);
		}

		// Example: 44.5 exceeds 44.4 and drops to 22.3. Every other segment keeps its angle next
		// frame, and the old lead jumps to the back of the ring.
		if (angle > angleBetweenSegments * 2)
		{
			angle -= angleBetweenSegments;
			// A long frame can leave the angle above two gaps even after one subtraction; it is
			// then reset to zero.
			if (angle > angleBetweenSegments * 2) // backup
			{
				angle = 0;
			}
			Transform t = segmentsLoop[0];
			segmentsLoop.RemoveAt(0);
			segmentsLoop.Add(t);
		}
	}
	
	void UpdateTint()
	{
        // Terrain dims whenever the menu is not on MainMenu or any popup is open.
        bool blackTerrain = MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState != "MainMenu" || (GUI3DPopupManager.Instance.CurrentPopup != null);
		bool creditsState = MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == "Credits";
		
		if (creditsState)
		{
			// In Credits, brightness heads to zero, so the scene and camera fade to black while
			// the credits additive colour rises as 1 - brightness.
			brightness = Mathf.MoveTowards(brightness, 0f, tintSpeed * Time.deltaTime);
			Color cameraColor = Color32.Lerp(Color.white * 0f, startingCameraColor, brightness);
			Color overlayColor = Color.white * brightness;
			Color overlayCredit = Color.white * (1-brightness);

			MonoBehaviorSingleton<MainMenuPlayer>.Instance.HideParticles();
			
			for (int i=0;i<sceneMaterialsToTint.Count;i++)
			{
				sceneMaterialsToTint[i].SetColor("_TintColor", overlayColor);
			}

			for (int i=0;i<creditsFGMaterials.Count;i++)
			{
	            if (creditsFGMaterials[i].HasProperty("_AddColor"))
	            {
                    creditsFGMaterials[i].SetColor("_AddColor", overlayCredit);
	            }
			}

			if (cameraToTint)
			{
				cameraToTint.backgroundColor = cameraColor;
			}
		}
		else
		{
            MonoBehaviorSingleton<MainMenuPlayer>.Instance.ShowParticles();
			// Fade to main menu colors
	        if (blackTerrain)
			{
				// MoveTowards limits each step to tintSpeed per second. With tintSpeed 1, fading
				// from 1 down to 0.2 takes 0.8 seconds.
				brightness = Mathf.MoveTowards(brightness, blackBrightness, tintSpeed * Time.deltaTime);
			}
			else
			{
				brightness = Mathf.MoveTowards(brightness, 1f, tintSpeed * Time.deltaTime);
			}
			
			// At brightness 1 this is the starting camera colour, and at 0 it is white scaled by
			// blackBrightness.
			Color tint = Color32.Lerp(Color.white * blackBrightness, startingCameraColor, brightness);
			Color overlayColor = Color.white * brightness;

			for (int i=0;i<creditsFGMaterials.Count;i++)
			{
	            if (creditsFGMaterials[i].HasProperty("_AddColor"))
	            {
                    // Outside Credits the additive colour is held at black, so the credits overlay
                    // adds nothing.
                    creditsFGMaterials[i].SetColor("_AddColor", Color.black);
	            }
			}

			for (int i=0;i<sceneMaterialsToTint.Count;i++)
			{
				sceneMaterialsToTint[i].SetColor("_TintColor", overlayColor);
			}

			if (cameraToTint)
			{
				cameraToTint.backgroundColor = tint;
			}
		}
	}
}
