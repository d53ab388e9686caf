/*
 * On wake, sets the object's Animation component to loop and starts its "run" clip.
 */
using UnityEngine;


/// <summary>
/// Script to make Fred run in place.
/// </summary>
public class FredPlayAnim : MonoBehaviour {

	void Awake () {
        if (animation != null)
        {
            animation.wrapMode = WrapMode.Loop;
            animation.Play("run");
        }
	}
}
