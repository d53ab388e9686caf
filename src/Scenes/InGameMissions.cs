/*
 * The missions manager as the scenes hold it, with its lists from Resources/Missions/missions.json:
 * the chances of each mission difficulty by the player's level, and the tutorial, in-game and
 * shop missions. Each mission entry names its component class and its field values; the builder
 * adds that component on a child of the manager (named after the mission's identifier) and sets
 * the fields by name: numbers, texts, flags, enums by name, the amounts per difficulty, and
 * requiresMission by the id of a mission of the same file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Builds a MissionsManager from a JSON text resource. The manager's lists start empty, so a
	/// missing or unparsable file only logs an error and returns empty lists. The tutorial, in-game
	/// and shop lists are parsed in that order and share one id map and one list of pending
	/// requirements. This lets requiresMission be resolved only after all three lists exist, so it
	/// can point across lists. Mission fields are set by reflection through SetField and ValueOf,
	/// which recurse into arrays and nested objects.
	/// </summary>
	public static class InGameMissions
	{
		/// <summary>
		/// The path is a Resources path without the file extension.
		/// </summary>
		const string Path = "Missions/missions";

		public static MissionsManager Build()
		{
			GameObject go = new GameObject("MissionsManager");
			MissionsManager manager = go.AddComponent<MissionsManager>();
			// These empty arrays are what the early return below hands back.
			manager.missionDifficultyByUserLevel = new MissionDifficultyByUserLevel[0];
			manager.missionsTutorial = new Mission[0];
			manager.missionsInGame = new Mission[0];
			manager.missionsShop = new Mission[0];

			TextAsset asset = Resources.Load(Path, typeof(TextAsset)) as TextAsset;
			// Only a top-level JSON object yields a Hashtable; anything else takes the error path.
			Hashtable data = asset != null ? MiniJSON.jsonDecode(asset.text) as Hashtable : null;
			if (data == null)
			{
				Debug.LogError("InGameMissions: no mission lists at " + Path);
				return manager;
			}

			// A missing key gives zero levels. Each level entry is cast to Hashtable, so each one
			// must be a JSON object.
			ArrayList levels = data["missionDifficultyByUserLevel"] as ArrayList ?? new ArrayList();
			manager.missionDifficultyByUserLevel = new MissionDifficultyByUserLevel[levels.Count];
			for (int i = 0; i < levels.Count; i++)
			{
				MissionDifficultyByUserLevel level = new MissionDifficultyByUserLevel();
				ArrayList chances = ((Hashtable)levels[i])["chances"] as ArrayList ?? new ArrayList();
				level.chances = new int[chances.Count];
				for (int j = 0; j < chances.Count; j++)
				{
					// Each chance is converted with Convert.ToInt32, so 40.0 becomes 40.
					level.chances[j] = System.Convert.ToInt32(chances[j]);
				}
				manager.missionDifficultyByUserLevel[i] = level;
			}

			Dictionary<int, Mission> byId = new Dictionary<int, Mission>();
			List<KeyValuePair<Mission, int>> requirements = new List<KeyValuePair<Mission, int>>();
			manager.missionsTutorial = Missions(go.transform, data["missionsTutorial"] as ArrayList, byId, requirements);
			manager.missionsInGame = Missions(go.transform, data["missionsInGame"] as ArrayList, byId, requirements);
			manager.missionsShop = Missions(go.transform, data["missionsShop"] as ArrayList, byId, requirements);
			// Ids are resolved after all three lists are built. A tutorial mission with
			// requiresMission 7 can therefore get an in-game mission with id 7, and an id with no
			// match leaves the field unset.
			foreach (KeyValuePair<Mission, int> r in requirements)
			{
				Mission required;
				if (byId.TryGetValue(r.Value, out required))
				{
					r.Key.requiresMission = required;
				}
			}
			return manager;
		}

		static Mission[] Missions(Transform parent, ArrayList entries, Dictionary<int, Mission> byId, List<KeyValuePair<Mission, int>> requirements)
		{
			List<Mission> missions = new List<Mission>();
			if (entries == null)
			{
				return missions.ToArray();
			}
			foreach (object e in entries)
			{
				Hashtable entry = e as Hashtable;
				if (entry == null)
				{
					continue;
				}
				// A missing component name or a type that is not a Mission is logged and skipped,
				// and no child is created for it.
				Type type = Engine.FindType(entry["component"] as string ?? string.Empty);
				if (type == null || !typeof(Mission).IsAssignableFrom(type))
				{
					Debug.LogError("InGameMissions: unknown mission component " + entry["component"]);
					continue;
				}
				// Without an identifier, an entry with id 12 gets a child named "Mission12".
				string name = entry["identifier"] as string ?? ("Mission" + entry["id"]);
				Mission mission = (Mission)SceneParts.Child(parent, name, Vector3.zero).AddComponent(type);
				// Every key except component and requiresMission goes to SetField, including
				// identifier and id, which are set as fields.
				foreach (DictionaryEntry field in entry)
				{
					string key = (string)field.Key;
					if (key == "component")
					{
						continue;
					}
					if (key == "requiresMission")
					{
						requirements.Add(new KeyValuePair<Mission, int>(mission, System.Convert.ToInt32(field.Value)));
						continue;
					}
					SetField(mission, key, field.Value);
				}
				// mission.id is read only after the fields are set. A later mission with the same
				// id replaces the earlier one in the map.
				byId[mission.id] = mission;
				missions.Add(mission);
			}
			return missions.ToArray();
		}

		static void SetField(object target, string name, object value)
		{
			// Both public and non-public instance fields are matched by exact name. An unknown key
			// is logged and skipped.
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field == null)
			{
				Debug.LogError("InGameMissions: " + target.GetType().Name + " has no field " + name);
				return;
			}
			field.SetValue(target, ValueOf(field.FieldType, value));
		}

		static object ValueOf(Type type, object value)
		{
			if (value == null)
			{
				// A JSON null gives the type's default: 0 or false for value types, null for
				// references.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsEnum)
			{
				// A string is matched to the enum name ignoring case, so "hard" matches Hard; a
				// number is taken as the underlying value.
				return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, System.Convert.ToInt32(value));
			}
			if (type.IsArray)
			{
				// A value that is not a list gives an empty array. For example, [10, 20, 30] into
				// an int[] becomes {10, 20, 30}, converting each element through ValueOf.
				ArrayList list = value as ArrayList ?? new ArrayList();
				Array array = Array.CreateInstance(type.GetElementType(), list.Count);
				for (int i = 0; i < list.Count; i++)
				{
					array.SetValue(ValueOf(type.GetElementType(), list[i]), i);
				}
				return array;
			}
			if (value is Hashtable)
			{
				// A nested object needs a parameterless constructor, and its keys are set through
				// SetField with the same logging.
				object item = Activator.CreateInstance(type);
				foreach (DictionaryEntry f in (Hashtable)value)
				{
					SetField(item, (string)f.Key, f.Value);
				}
				return item;
			}
			if (type == typeof(string))
			{
				// The invariant culture keeps a number such as 1.5 as "1.5" in any locale.
				return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			// This covers the remaining numbers and flags; for example, a JSON 3 is converted for
			// an int field with the invariant culture.
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
