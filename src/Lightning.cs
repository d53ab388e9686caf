/*
 * Drives a pooled lightning strike: Initialize picks a random lifetime and starts its sounds,
 * Update spins and flickers the model and may wander it along the ground, and the object hands
 * itself back to the pool once its life runs out. OnDisable stops the looping sound so a pooled
 * instance stays silent.
 */
using UnityEngine;

public class Lightning : MonoBehaviour
{
	public Mesh[] meshes;
	public Transform modelTransform;
	public MeshFilter modelMesh;
	public LightProxy lightningLight;
	
	[HideInInspector] public float moveSpeed = 5f;
	[HideInInspector] public bool move = true;

	public float minLifeTime = 3f;
	public float maxLifeTime = 7f;
	
	public float rotationSpeed = 720f;
	
	private float moveTime;
	private Vector3 moveDirection;
	private Transform trans;
	private float life;
	private SoundChannel soundChannelLightningLoop = null;
	
	private float initialLightIntensity;
	private Vector3 initialLightPosition;
	
	private bool hasLight = false;
	
	public void Awake()
	{
		trans = transform;

		// Light flicker runs only with high-quality shading and an assigned light; the saved
		// values are the base that each frame scales and offsets from.
		if (QualityManager.HasHighQualityShading() && lightningLight)
		{
			hasLight = true;
			initialLightPosition = lightningLight.transform.localPosition;
			initialLightIntensity = lightningLight.lightIntensity;
		}
	}
	
	public void Initialize()
	{
		life = Random.Range(minLifeTime, maxLifeTime);
		moveTime = 0f;
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_WEATHER_LIGHTNING_START, trans);
		// Only the loop channel is kept, so OnDisable can stop it; the start sound is not tracked.
		soundChannelLightningLoop = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_WEATHER_LIGHTNING_LOOP, trans);
	}
	
	public void Update()
	{
		// While paused, nothing advances, so life does not drain during a pause.
		if (PauseManager.Pause)
		{ 
			return;
		}
		
		AnimateModel();
		if (move)
		{
			Move();
		}
		life -= Time.deltaTime;
		if (life < 0f)
		{
			MonoBehaviorSingleton<LightningPool>.Instance.ReturnLightning(gameObject);
		}
	}
	
	public void OnDisable()
	{
		if (soundChannelLightningLoop != null)
		{
			soundChannelLightningLoop.Stop();
			soundChannelLightningLoop = null;
		}
	}
	
	private void Move()
	{
		moveTime -= Time.deltaTime;
		// A new flat heading is chosen once per second, or on the next frame after a failed
		// raycast; zeroing y before normalizing keeps the speed fixed on the ground plane.
		if (moveTime < 0f)
		{
			moveDirection = Random.onUnitSphere;
			moveDirection.y = 0f;
			moveDirection.Normalize();
			moveTime = 1f;
		}
		Vector3 p = trans.position + moveDirection * moveSpeed * Time.deltaTime;
		RaycastHit raycastHit;
		// Casts down from 30 units above the candidate point across 60 units, so ground up to 30
		// units above or below it is found; with no hit the position stays put.
		if (Physics.Raycast(p + Vector3.up * 30f, Vector3.down, out raycastHit, 60f, 10240))
		{
			trans.position = raycastHit.point;
		}
		else
		{
			moveTime = 0f;
		}
	}

	private void AnimateModel()
	{
		modelTransform.localRotation = Quaternion.AngleAxis(rotationSpeed * Time.deltaTime, Vector3.forward) * modelTransform.localRotation;
		// These chances are rolled every frame, so how often the mesh swaps or the angle snaps
		// depends on frame rate.
		if (Random.value < 0.2f)
		{
			modelMesh.sharedMesh = meshes[Random.Range(0, meshes.Length)];
		}
		if (Random.value < 0.05f)
		{
			modelTransform.localRotation = Quaternion.AngleAxis((360f * Random.value), Vector3.forward);
		}
		
		if (hasLight)
		{
			lightningLight.lightIntensity = initialLightIntensity * Random.Range(0.75f, 2f);
			lightningLight.transform.localPosition = initialLightPosition + Random.insideUnitSphere * 3f;
		}
	}
}
