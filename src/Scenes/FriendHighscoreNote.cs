/*
 * The run HUD's note of the next score to beat (FriendHighscore): a signed-in player's next
 * friend's score above the run's, with the friend's picture, else the player's own highscore with
 * the offline picture; the hint when the own highscore is passed.
 */
using UnityEngine;

namespace Scenes
{
	public static class FriendHighscoreNote
	{
		public static void Build(Transform hud)
		{
			GameObject go = SceneParts.Child(hud, "FriendHighscore", new Vector3(-380f, 250f, 0f));
			FriendHighscore f = go.AddComponent<FriendHighscore>();
			f.transition = InGameHud.Transition<GUI3DSlideTransition>(go);
			f.imageFriend = InGameHud.Obj(go.transform, "FriendPicture", -60f, 0f, 64f, 64f);
			f.imageOffline = InGameHud.Obj(go.transform, "OfflinePicture", -60f, 0f, 64f, 64f);
			f.text = SceneParts.Text(go.transform, "ScoreToBeat", string.Empty, new Vector3(40f, 0f, 0f));
			f.fbFriendMaterial = new Material(Shader.Find("Diffuse"));
			GUI3DText hint = SceneParts.Text(go.transform, "HighscoreHint", "New highscore!", new Vector3(0f, -50f, 0f));
			f.highscoreHintTransition = InGameHud.Transition<GUI3DPopFrontTransition>(hint.gameObject);
		}
	}
}
