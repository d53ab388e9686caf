/*
 * When its owning panel's transition ends, sets the particle system's start speed and size from
 * fixed base values multiplied by the panel's x scale, so the particles match the panel's final
 * size.
 */
using UnityEngine;

public class StarParticlesScaler : MonoBehaviour {
	public float	StartSpeed = 500f;
	public float	StartSize = 75.0f;
	private ParticleSystem	ps;
	private GUI3DTransition	transition;
	private Transform		parent;

	void OnEnable() {
		if(ps == null)
			ps = GetComponent<ParticleSystem>();
		
		// The panel is taken to be the parent if it is tagged GUI3DPanel, otherwise the
		// grandparent.
		parent = transform.parent;
		if(parent.tag != "GUI3DPanel")
			parent = parent.parent;
		
		if(transition == null)
			transition = parent.GetComponent<GUI3DTransition>();
		
		if(transition != null)
			transition.TransitionEndEvent += OnEndTransition;
	}

	void OnDisable() {
		if(transition != null)
			transition.TransitionEndEvent -= OnEndTransition;
	}

	private void OnEndTransition(GUI3DOnTransitionEndEvent evt) {
		// Unsubscribes at once so the scaling runs only once per enable.
		transition.TransitionEndEvent -= OnEndTransition;

		if(ps != null && parent != null) {
			ps.startSpeed = StartSpeed * parent.localScale.x;
			ps.startSize = StartSize * parent.localScale.x;
		}
	}
}
