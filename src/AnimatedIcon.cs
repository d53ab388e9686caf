/*
 * Plays a looping frame animation on the GUI3DObject next to it by swapping in the next Skins
 * entry every 1/FPS seconds, and restarts at the first skin on each enable.
 */
using UnityEngine;

public class AnimatedIcon : MonoBehaviour {

	public GUI3DSkinType[] Skins;

	public float FPS = 1f;
	private float timerFPS;

	private float timer;
	private int currentFrame = 0;

	private GUI3DObject guiObject;

	/// <summary>
	/// The interval is fixed once, here. For example, FPS 4 gives 0.25 s per skin, and changing FPS
	/// later has no effect.
	/// </summary>
	void Awake() {
		timerFPS = timer = 1/FPS;
	}

	void OnEnable() { 
		if (guiObject == null) {
			guiObject = GetComponent<GUI3DObject>();
		}

		currentFrame = 0;
		if(Skins != null && guiObject != null && Skins.Length > 0) {
			guiObject.RefreshMaterial(Skins[currentFrame]);
		}
	}

	void Update() {
		if(Skins != null && guiObject != null && Skins.Length > 0) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				timer = timerFPS;
				currentFrame++;
				// Wrapping to 0 means three skins play in the order 0,1,2,0,...
				if(currentFrame >= Skins.Length) {
					currentFrame = 0;
				}
				guiObject.RefreshMaterial(Skins[currentFrame]);
			}
		}
	}
}
