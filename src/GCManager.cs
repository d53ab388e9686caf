/*
 * Component holding only a FrameFreq value, 30 by default, editable in the inspector.
 */
using UnityEngine;

public class GCManager : MonoBehaviour {
	public int FrameFreq = 30;	
}
