/*
 * Raised by a GUI3DTransition when a run ends, once the final state is set.
 */
using UnityEngine;

public class GUI3DOnTransitionEndEvent
{
	public GUI3DTransition Target;
}
