/*
 * The main menu's Leaderboard panel (LeaderboardGUI): the time left to the boards' reset, the
 * processing icon, the note shown in place of the friends' scores (processing, invite, or the
 * failure with its retry button), and the pages of the player's and friends' scores, five rows a
 * page.
 */
using UnityEngine;

namespace Scenes
{
	public static class LeaderboardScreen
	{
		/// <summary>
		/// Builds the leaderboard panel with only a Back button, adds its pop-front transition and
		/// a LeaderboardGUI, and wires that GUI's reset text, processing icon, note, retry button,
		/// page slider and page buttons.
		/// </summary>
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

			// Registers the row pool under ItemsPool, built from the ScoreItem prefab path; the
			// slider reaches that pool through the same ItemsPool name set as its PoolName.
			ShopPrefabs.Pool(root, ItemsPool, ScoreItemPath, 0);
			GameObject rows = SceneParts.Child(panel, "Scores", new Vector3(0f, 20f, 0f));
			gui.pageSlider = rows.AddComponent<LeaderboardPageSlider>();
			// A page of 700 by 450 fits one column of five rows: 5 rows of 80 plus 4 gaps of 10
			// gives 440.
			gui.pageSlider.ObjectSize = new Vector2(700f, 450f);
			gui.pageSlider.ItemsCountPerWidth = 1;
			gui.pageSlider.ItemsCountPerHeight = 5;
			gui.pageSlider.SpaceBetweenItems = new Vector2(0f, 10f);
			// Pages lie 1024 apart, so only one page sits inside the panel at a time.
			gui.pageSlider.SpaceBetweenPages = 1024f;
			gui.pageSlider.PoolName = ItemsPool;
			// The page buttons sit at x -420 and 420 and y 20, level with the Scores container,
			// and each drives the shared slider.
			gui.previousButton = PageButton(panel, "PrevPage", LeaderboardPageButton.TurnPage.Prev, gui.pageSlider, -420f);
			gui.nextButton = PageButton(panel, "NextPage", LeaderboardPageButton.TurnPage.Next, gui.pageSlider, 420f);
		}

		/// <summary>
		/// Shared by the Pool call and the slider's PoolName; if the two differ, the slider looks
		/// up a pool that was never built.
		/// </summary>
		const string ItemsPool = "LeaderboardItems";
		const string ScoreItemPath = "GUI/Leaderboard/ScoreItem";

		static LeaderboardPageButton PageButton(Transform panel, string name, LeaderboardPageButton.TurnPage turn, LeaderboardPageSlider slider, float x)
		{
			LeaderboardPageButton button = SceneParts.Button(panel, name, null, x, 20f).gameObject.AddComponent<LeaderboardPageButton>();
			button.Turn = turn;
			button.PageSlider = slider;
			return button;
		}

		/// <summary>A row of the scores: rank, player, level and score, its bar and the player's picture.</summary>
		[PrefabBuilder(ScoreItemPath)]
		static GameObject ScoreItemPrefab()
		{
			GameObject root = new GameObject("ScoreItem");
			LeaderboardScoreItem item = root.AddComponent<LeaderboardScoreItem>();
			// The row is 700 wide like the slider's page, and its bar takes the same size.
			item.ObjectSize = new Vector2(700f, 80f);
			item.bar = SceneParts.Child(root.transform, "Bar", Vector3.zero).AddComponent<GUI3DObject>();
			item.bar.ObjectSize = item.ObjectSize;
			// The picture and texts sit at z -1 and the bar at z 0.
			item.friendImage = SceneParts.Child(root.transform, "Picture", new Vector3(-300f, 0f, -1f)).AddComponent<GUI3DObject>();
			item.friendImage.ObjectSize = new Vector2(64f, 64f);
			item.rank = SceneParts.Text(root.transform, "Rank", string.Empty, new Vector3(-230f, 0f, -1f));
			item.username = SceneParts.Text(root.transform, "Name", string.Empty, new Vector3(-60f, 0f, -1f));
			item.levelText = SceneParts.Text(root.transform, "Level", string.Empty, new Vector3(120f, 0f, -1f));
			item.score = SceneParts.Text(root.transform, "Score", string.Empty, new Vector3(260f, 0f, -1f));
			root.AddComponent<PoolGameObject>();
			return root;
		}
	}
}
