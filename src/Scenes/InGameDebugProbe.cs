using UnityEngine;
namespace Scenes
{
	public class InGameDebugProbe : MonoBehaviour
	{
		int n;
		void Update()
		{
			++n;
			if (n == 1800) MonoBehaviorSingleton<GameLogic>.Instance.EndGame();
			if (n > 2400 && n % 200 == 0) Input.SetButton("Fire1", true);
			if (n > 2400 && n % 200 == 2) Input.SetButton("Fire1", false);
			if (n % 300 != 0) return;
			string s = "PROBE f" + n + " ts=" + Time.timeScale + " t=" + Time.time + " paused=" + PauseManager.Pause;
			if (CharHelper.Available && CharHelper.GetAvatar() != null)
			{
				PlayerAvatar a = CharHelper.GetAvatar();
				s += " pos=" + a.transform.position + " state=" + CharHelper.GetAvatarState() + " active=" + a.gameObject.activeInHierarchy;
			}
			s += " reaperDist=" + MonoBehaviorSingleton<ReaperManager>.Instance.Distance + " reapers=" + FindObjectsOfType<Reaper>().Length + " tutorial=" + MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive;
			s += " gui=" + MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ActiveGUI;
			Debug.Log(s);
		}
	}
}
