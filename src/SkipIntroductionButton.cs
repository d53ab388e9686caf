/*
 * Finishes the running introduction when this object's GUI3D button is released, provided it has
 * not already been skipped. The release handler is hooked on enable and unhooked on disable.
 */
using UnityEngine;

public class SkipIntroductionButton : MonoBehaviour
{
	private GUI3DInteractiveObject button;

	private void OnEnable()
	{
		// The button component is looked up lazily and cached, and both methods resolve it, so
		// either can run first.
		if (this.button == null)
		{
			this.button = (base.GetComponent(typeof(GUI3DInteractiveObject)) as GUI3DInteractiveObject);
		}
		this.button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(this.OnRelease);
	}

	private void OnDisable()
	{
		if (this.button == null)
		{
			this.button = (base.GetComponent(typeof(GUI3DInteractiveObject)) as GUI3DInteractiveObject);
		}
		this.button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(this.OnRelease);
	}

	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		// This guard means a release does nothing if no introduction is running or it was already
		// skipped.
		if (MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive() && !MonoBehaviorSingleton<IntroductionManager>.Instance.IsSkipped())
		{
			MonoBehaviorSingleton<IntroductionManager>.Instance.FinishIntroduction();
		}
	}
}
