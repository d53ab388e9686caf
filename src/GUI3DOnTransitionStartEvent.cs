/*
 * Raised by a GUI3DTransition when an intro, outro or other run starts; Target's CurrentState is already the running state.
 */
using UnityEngine;

public class GUI3DOnTransitionStartEvent
{
	public GUI3DTransition Target;
}
