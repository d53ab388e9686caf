/*
 * Shows blood splats over the HUD camera from a pool filled once in Initialize. Everything depends
 * on canBleed, which requires both the gore setting and an avatar that can bleed; when it is false
 * the pool is never built and every public method returns at once. BurstScreenSplat asks for a
 * number of splats set by coverage, RandomScreenSplat moves one from pool to activeSplats and
 * places it, and ReturnSplat and Reset move splats back. The pool never grows, so requests made
 * while it is empty are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenSplatManager : MonoBehaviorSingleton<ScreenSplatManager> 
{
	public ScreenSplat splatPrefab;
	public int poolSize = 15;
	
	List<ScreenSplat> pool;
	List<ScreenSplat> activeSplats;
	
	Camera hudCamera;

	private bool canBleed;
	
	protected override void Initialize()
	{
		// Read only here, so a later change to the gore setting has no effect on this instance.
		canBleed = (ConfigParams.Instance.UseGore() && CharHelper.GetAvatar().canBleed);

		if(!canBleed) return;

		pool = new List<ScreenSplat>(poolSize);
		activeSplats = new List<ScreenSplat>(poolSize);
		
		for (int i = 0; i < poolSize; ++i)
		{
            GameObject splatGO = GameObject.Instantiate(splatPrefab.gameObject) as GameObject;

            ScreenSplat newSplat = splatGO.GetComponent<ScreenSplat>();
			newSplat.gameObject.SetActive(false);
			newSplat.gameObject.layer = 9;
			newSplat.childMesh.layer = 9;
			pool.Add(newSplat);
		}
	}
	
	public void BurstScreenSplat(float intensity, float coverage = 1f)
	{
		if(!canBleed) return;

		intensity = Mathf.Clamp(intensity, 0.75f, 1f);
		coverage = Mathf.Clamp01(coverage);
		
		// The loop runs amount + 1 times: coverage 1 with poolSize 15 asks for 16 splats, of which
		// at most 15 can be shown, and coverage 0 still gives one.
		int amount = (int)(coverage*poolSize);
		
		for(int i=0; i <= amount; i++)
			RandomScreenSplat(intensity);
	} 
	
	
	protected void RandomScreenSplat(float intensity)
	{
		int screenWidth = MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI("Hud").ReferenceScreenWidth;
        int screenHeight = MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI("Hud").ReferenceScreenHeight;

        if (hudCamera == null && MonoBehaviorSingleton<GUI3DManager>.Instance && MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI("Hud"))
        {
            hudCamera = MonoBehaviorSingleton<GUI3DManager>.Instance.GetGUI("Hud").MainCamera;
        }
		
		if (hudCamera == null)
		{
			return;
		}

		// Screen pixels per HUD reference unit on each axis; a 1920x1080 camera with a 960x640
		// reference gives 2.0 and 1.6875, and the smaller is used.
		float deviceOrthoScaleX = (float)hudCamera.pixelWidth/screenWidth;
		float deviceOrthoScaleY = (float)hudCamera.pixelHeight/screenHeight;

		float deviceOrthoScale = Mathf.Min(deviceOrthoScaleX, deviceOrthoScaleY);

		float deviceOrtoScale = (float)hudCamera.pixelWidth/(float)hudCamera.pixelHeight;

		// x spans plus or minus aspect times orthographicSize, y plus or minus orthographicSize,
		// and z sits at twice orthographicSize in front.
		Vector3 randomPosition = new Vector3(deviceOrtoScale*(Random.value-.5f),Random.value-.5f , 1)*hudCamera.orthographicSize*2;
		
		Vector2 ortoCenter = new Vector2(hudCamera.orthographicSize,hudCamera.orthographicSize);
		
		float maxDistance = ortoCenter.magnitude;
		float randomDistance = (new Vector2(randomPosition.x,randomPosition.y)).magnitude;
		
		// Splats near the centre shrink to 0.2 of full size and grow with distance toward the
		// corner; the clamp caps points beyond the corner distance at 1.
		float scaleMultiplier = Mathf.Clamp01(Mathf.Pow(randomDistance/maxDistance,2)+.2f);
		
		if (pool.Count > 0)
		{
			ScreenSplat newSplat = pool[0];
			newSplat.gameObject.SetActive(true);
			newSplat.transform.parent = hudCamera.transform;
			// With intensity clamped to 0.75 through 1, maxAlpha falls between 1.375 and 2.
			newSplat.maxAlpha = intensity + (1-intensity*Random.value*.5f);
			newSplat.Initialize();
			newSplat.transform.position = randomPosition;
			// The base size varies from 125 to 225 before the intensity, distance and device
			// factors are applied.
			newSplat.transform.localScale = Vector3.one*intensity*((Random.value*100 + 125))*scaleMultiplier * deviceOrthoScale;
			newSplat.transform.LookAt(randomPosition - Vector3.forward);
			
			activeSplats.Add(newSplat);
			pool.Remove(newSplat);
		}
	}
	
	public void ReturnSplat(ScreenSplat splat)
	{
		if(!canBleed) return;

		if(pool != null)
		{
			splat.gameObject.SetActive(false);
			pool.Add(splat);
			activeSplats.Remove(splat);
		}
	}
	
	public void Reset()
	{
		if(!canBleed) return;

		// Walks backwards because ReturnSplat removes each entry from activeSplats during the
		// loop.
		for (int i = activeSplats.Count - 1; i >= 0; i--) 
		{
			ReturnSplat(activeSplats[i]);
		}
	}
}
