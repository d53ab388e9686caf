/*
 * Moves a particle emitter along a shared spline, covering it once every timeLength seconds from a
 * start fraction given by offset, then restarting the emitter from the rail's beginning.
 */
using UnityEngine;

public class RailParticleEffect : MonoBehaviour 
{
	[HideInInspector]
	public Spline spline;
	
	public float timeLength = 3.0f;
	public float offset;
	private float s;
	
	private ParticleSystem ps;
	private Transform trans;
	
	public void Start()
	{
		trans = transform;
		ps = GetComponent<ParticleSystem>();
		Init();
	}
	
	public void Init()
	{
		s = offset * timeLength;
		// Example: offset 0.25 with 3 seconds starts at s = 0.75 with a lifetime of 2.25.
		ps.startLifetime = timeLength * (1.0f - offset);
		ps.time = s;					
	}

	void Update() 
	{
		if (spline != null)
		{
			s += Time.deltaTime;
			
			float d = (s / timeLength) * spline.lengthTotal;
			trans.localPosition = spline.GetPointAtDistance(d);
			trans.LookAt(spline.GetForward(d, spline.lengthTotal));
			
			if (s > 1.0f * timeLength)
			{
				s = 0;
				ps.Stop();
				ps.Clear();
				ps.Play();
				ps.startLifetime = timeLength;				
			}			
		}
	}
}
