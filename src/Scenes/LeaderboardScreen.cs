/*
 * The main menu's Leaderboard panel (LeaderboardGUI): the time left to the boards' reset, the
 * processing icon, and the note shown in place of the friends' scores (processing, invite, or the
 * failure with its retry button). The friends' page slider is left out: with no friends it has
 * no page to show.
 */
using UnityEngine;

namespace Scenes
{
	public static class LeaderboardScreen
	{
		public static void Build(Transform root, Camera camera)
		{
			Transform panel = MainMenuPanels.BackOnly(root, camera, "Leaderboard", null, null, null, null);
			panel.gameObject.AddComponent<GUI3DPopFrontTransition>();
			LeaderboardGUI gui = panel.gameObject.AddComponent<LeaderboardGUI>();
			gui.resetText = SceneParts.Text(panel, "ResetTime", string.Empty, new Vector3(0f, 270f, 0f)).gameObject.AddComponent<LeaderboardResetText>();
			gui.processingIcon = InGameHud.Transition<GUI3DPopFrontTransition>(InGameHud.Obj(panel, "ProcessingIcon", 400f, 270f, 64f, 64f).gameObject);
			gui.inviteText = SceneParts.Text(panel, "Note", string.Empty, new Vector3(0f, 0f, 0f));
			gui.retryButton = SceneParts.Button(panel, "Retry", null, 0f, -120f);
			gui.retryButton.gameObject.AddComponent<RetryGetScoresButton>();
		}
	}
}
