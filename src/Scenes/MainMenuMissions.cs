/*
 * The missions screen of the main menu (MissionStatus): the three active missions, each with the
 * button on its tag that opens the TaggedMission popup, and the player's level bar (LevelStatus),
 * one bar for each number of stars a level may take. TaggedMissionPopup builds that popup, which
 * the run's popups share: Yes leads a shop mission to its shop tab.
 */
using UnityEngine;
using Result = GUI3DPopupManager.PopupResult;

namespace Scenes
{
	public static partial class MainMenuPanels
	{
		static void MissionStatus(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "MissionStatus", null, null, null, null);
			for (int i = 0; i < 3; i++)
			{
				MissionActiveGUI m = LoadingParts.Mission<MissionActiveGUI>(panel, "Mission" + (i + 1), new Vector3(0f, 180f - i * 110f, 0f));
				m.activeMissionIndex = i;
				m.taggedMissionIcon = TagButton(m.transform, "Tag" + (i + 1), i);
			}

			LevelStatus status = SceneParts.Child(panel, "LevelStatus", new Vector3(0f, -200f, 0f)).AddComponent<LevelStatus>();
			SceneParts.Text(status.transform, "LevelLabel", "Level", new Vector3(-300f, 40f, 0f));
			int[] starCounts = { 3, 4, 5, 6 };
			status.LevelBars = new LevelStatus.LevelBar[starCounts.Length];
			for (int b = 0; b < starCounts.Length; b++)
			{
				int n = starCounts[b];
				GameObject barGo = SceneParts.Child(status.transform, "LevelBar" + n, Vector3.zero);
				LevelStatus.LevelBar bar = new LevelStatus.LevelBar();
				bar.LevelBarPanel = InGameHud.Transition<GUI3DSlideTransition>(barGo);
				bar.Stars = new GUI3DObject[n];
				bar.DisabledStars = new GUI3DObject[n];
				for (int s = 0; s < n; s++)
				{
					float x = (s - (n - 1) * 0.5f) * 70f;
					bar.DisabledStars[s] = InGameHud.Obj(barGo.transform, "DisabledStar" + (s + 1), x, 0f, 56f, 56f);
					bar.Stars[s] = InGameHud.Obj(barGo.transform, "Star" + (s + 1), x, 0f, 56f, 56f);
				}
				GameObject levelText = SceneParts.Child(barGo.transform, "LevelText", new Vector3(-300f, 0f, 0f));
				bar.LevelTextPanel = InGameHud.Transition<GUI3DPopFrontTransition>(levelText);
				bar.Level = SceneParts.Text(levelText.transform, "Level", string.Empty, Vector3.zero);
				status.LevelBars[b] = bar;
			}
		}

		/// <summary>The tag of a mission slot: shown while the mission has a tag, it opens its popup.</summary>
		internal static GUI3DButton TagButton(Transform mission, string name, int index)
		{
			GUI3DButton tag = SceneParts.Button(mission, name, null, -340f, 30f);
			tag.ObjectSize = new Vector2(48f, 48f);
			tag.gameObject.AddComponent<MissionTagButton>().MissionId = index;
			return tag;
		}

		/// <summary>The tagged mission's popup: its name and tag text; Yes goes to the shop in a run.</summary>
		internal static void TaggedMissionPopup(Transform popups)
		{
			GUI3DPopup popup = SceneParts.Popup(popups, "TaggedMission", string.Empty, string.Empty);
			popup.gameObject.AddComponent<MissionTagPopup>();
			SceneParts.PopupButton(popup, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(popup, "No", Result.No, 150f);
		}
	}
}
