/*
 * Animates a warp bolt: both bolt transforms spin about local Z each frame, while one alpha curve
 * fades both tint materials across the avatar's warp-hit duration. PlayParticles moves the arrival
 * effect onto the bolt's parent, and OnDestroy puts the tints back to opaque white.
 */
using UnityEngine;

public class Bolt : MonoBehaviour
{
	public ParticleSystem arrivalParticles;
	public Material innerMaterial;
	public Material outerMaterial;
	public AnimationCurve alphaCurve;
	public float innerBoltRotationSpeed = 720f;
	public float outerBoltRotationSpeed = -720f;
	public Transform outerBolt;
	public Transform innerBolt;
	float timeCounter = 0;
	float duration;

    public void Start()
    {
        duration = CharHelper.GetAvatar().flags.warpHitDuration;
		arrivalParticles.gameObject.SetActive(false);
    }

	public void OnDestroy()
	{
		// The tint was changed on these Material objects directly, so without this reset the last
		// faded alpha would stay on them after the bolt is gone.
		innerMaterial.SetColor("_TintColor", Color.white);
		outerMaterial.SetColor("_TintColor", Color.white);		
	}
	
	public void PlayParticles()
	{
		// Reparenting lets the particles outlive this bolt; the half-unit offset is then applied
		// in the parent's space.
		arrivalParticles.transform.parent = transform.parent; 
		arrivalParticles.gameObject.SetActive(true);
		arrivalParticles.startColor = Color.white;
		arrivalParticles.transform.localPosition = Vector3.up * 0.5f;
	}
	
	public void Update()
	{
		outerBolt.localRotation = Quaternion.AngleAxis(outerBoltRotationSpeed * Time.deltaTime, Vector3.forward) * outerBolt.localRotation;
		innerBolt.localRotation = Quaternion.AngleAxis(innerBoltRotationSpeed * Time.deltaTime, Vector3.forward) * innerBolt.localRotation;
		timeCounter += Time.deltaTime;
		// perc runs from 0 at start to 1 at the end of the duration and keeps rising past it; e.g.
		// with a 0.5 s duration, 0.25 s in gives 0.5.
		float perc = timeCounter / duration;
		innerMaterial.SetColor("_TintColor", new Color(1, 1, 1, alphaCurve.Evaluate(perc)));
		outerMaterial.SetColor("_TintColor", new Color(1, 1, 1, alphaCurve.Evaluate(perc)));
	}
}
