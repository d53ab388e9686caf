/*
 * Hides a meteor and plays an explosion when its activatable base reports activation, and until
 * then, if animated, pulses the meteor's scale faster the closer the player is. Explode sets the
 * exploded flag and disables the base's activating colliders together. OnItemActivableReset
 * restores both and shows the meteor again, so a reset rearms the trap.
 */
using UnityEngine;

public class ItemTrapMeteor : ItemActivable {
	public float scaleAnimationLength = 1.0f;
	public float trapAwarenessDistance = 100.0f;
	public ParticleSystem explosionParticleSystem;
	public GameObject meteor;
	public Transform meteorTransform;
	public AnimationCurve scaleAnimation;
	public bool animated = false;
	private bool exploded = false;
	private float timeCounter = 0;
	private Vector3 originalScale;
	private PlayerAvatar player;
	
	protected override void OnInit() {
        base.OnInit();
		originalScale = meteor.transform.localScale;
		player = CharHelper.GetAvatar();
	}
	
	protected override void OnItemActivableUpdate() {
		if (PauseManager.Pause) {
			return;
		}	
		
		if (player == null) {
			return;
		}
		
		if (animated) {
			float distanceFromPlayer = Vector3.Distance(player.trans.position, transform.position);
			// The speed factor falls from 1 with the player on top of the trap to 0 at
			// trapAwarenessDistance or beyond, so the pulse freezes far away. At 50 units with the
			// default 100 it is 0.5, so the counter advances at plain frame time and a 1-second
			// cycle takes 1 second.
			float timeScaler = 1 - Mathf.Clamp01(distanceFromPlayer / trapAwarenessDistance);
			timeCounter += Time.deltaTime * timeScaler * 2;
			if (timeCounter > scaleAnimationLength) {
				timeCounter = 0;
			}
			float timeNormalized = timeCounter / scaleAnimationLength;
			float factor = scaleAnimation.Evaluate(timeNormalized);
			
			meteorTransform.localScale = originalScale + new Vector3(0.5f, 1, 0.5f) * factor;
		}
	}	
	protected override void OnItemActivated() { 
        Explode();
	}
	
	void Explode() {
		if (!exploded) {
			exploded = true;
			for (int i = 0; i < activatingColliders.Length; ++i) {
				activatingColliders[i].enabled = false;
			}
			meteor.SetActive(false);
			explosionParticleSystem.Play();
			
			SoundManager.Instance.PlayRandomFx(new SndIdInGame[] { SndIdInGame.SND_WEATHER_METEOR_EXPLOSION1, SndIdInGame.SND_WEATHER_METEOR_EXPLOSION2, SndIdInGame.SND_WEATHER_METEOR_EXPLOSION3 }, transform.position);
		}
	}

    protected override void OnItemActivableReset() {
		exploded = false;
		for (int i = 0; i < activatingColliders.Length; ++i) {
			activatingColliders[i].enabled = true;
		}
		meteor.SetActive(true);
    }
}
