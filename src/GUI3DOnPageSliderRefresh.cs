/*
 * Raised by a page slider when it has rebuilt its pages, so page counters can rebuild too.
 */
using UnityEngine;

public class GUI3DOnPageSliderRefresh
{
	public GUI3DInteractiveObject Target;
}
