// The start's session: configures the engine stand-in, starts the backend stand-in, loads the
// first scene and carries out typed commands (frames, tap, key, axis, tilt, gui, type, focus, network, backend, screen, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	public class Session
	{
		readonly TextWriter output;

		public Session(string dataFolder, RuntimePlatform platform = RuntimePlatform.Android, int seed = 0, TextWriter output = null)
		{
			this.output = output ?? Console.Out;
			Engine.Reset();
			Application.Configure(dataFolder, platform, NetworkReachability.ReachableViaLocalAreaNetwork);
			UnityEngine.Random.seed = seed;
			Server.BackendServer.Start();
			// no request leaves the machine: outside hosts are the backend stand-in too
			WWW.OutsideHosts = new Uri(Server.BackendServer.Address).GetLeftPart(UriPartial.Authority);
			Engine.LoadNow(Engine.SceneNames.First());
		}

		public bool Ended { get { return Engine.QuitRequested; } }

		/// <summary>Runs n frames, letting each web request in flight finish before the next frame.</summary>
		public void Frames(int n)
		{
			for (int i = 0; i < n && !Ended; i++)
			{
				WWW.WaitAll(10000);
				Engine.Frame();
			}
		}

		/// <summary>Carries out one typed command; returns false when the session has ended.</summary>
		public bool Run(string line)
		{
			int hash = line.IndexOf('#');
			if (hash >= 0) line = line.Substring(0, hash);
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return !Ended;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "frames": Frames(words.Length > 1 ? int.Parse(words[1]) : 1); break;
				case "tap": Tap(rest); break;
				case "drag": Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
					UnityEngine.Input.SetKey(key, words.Length < 3 || words[2] == "down");
					break;
				case "axis": UnityEngine.Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
				case "tilt":
					UnityEngine.Input.SetAcceleration(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), -1f, 0f));
					break;
				case "gui":
					// `gui LABEL N`: the N-th button with that label
					int nth;
					if (words.Length > 2 && int.TryParse(words[words.Length - 1], out nth)) GUI.Press(rest.Substring(0, rest.LastIndexOf(' ')).TrimEnd(), nth);
					else GUI.Press(rest);
					Frames(1);
					break;
				case "type": GUI.Type(int.Parse(words[1]), rest.Substring(words[1].Length).Trim()); Frames(1); break;
				case "focus":
					// the app loses or gets back the focus, as when another app comes in front
					Engine.SendToAll("OnApplicationFocus", words[1] == "on");
					Engine.SendToAll("OnApplicationPause", words[1] != "on");
					break;
				case "network":
					// the device goes offline or back online (the engine's internetReachability)
					Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
					break;
				case "backend": Server.BackendServer.Unreachable = words[1] != "on"; break;
				case "screen": output.Write(Screen()); break;
				case "quit": Application.Quit(); break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
			return !Ended;
		}

		/// <summary>Presses and releases the visible control named name, as a touch would.</summary>
		public void Tap(string name)
		{
			if (!GuiDriver.Tap(name))
			{
				output.WriteLine("no control named " + name);
				return;
			}
			Frames(1);
			GuiDriver.Release(name);
			Frames(1);
		}

		/// <summary>Drags the visible control named name sideways by dx pixels with a finger (the mouse), as a slider is moved.</summary>
		public void Drag(string name, float dx)
		{
			Vector3? start = GuiDriver.Centre(name);
			if (start == null)
			{
				output.WriteLine("no control named " + name);
				return;
			}
			UnityEngine.Input.SetMousePosition(start.Value);
			UnityEngine.Input.SetKey(KeyCode.Mouse0, true);
			Frames(1);
			for (int step = 1; step <= 5; step++)
			{
				UnityEngine.Input.SetMousePosition(start.Value + new Vector3(dx * step / 5f, 0f, 0f));
				Frames(1);
			}
			UnityEngine.Input.SetKey(KeyCode.Mouse0, false);
			Frames(1);
		}

		/// <summary>What a player would see: the scene, the GUI state, the open popup, the visible controls and texts.</summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + Application.loadedLevelName);
			sb.Append(GuiDriver.Describe());
			foreach (string drawn in GUI.Drawn) sb.AppendLine("  " + drawn);
			Run(sb);
			foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
				if (source.isPlaying && source.clip != null)
					sb.AppendLine("sound: " + source.clip.name + " (volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + ")");
			return sb.ToString();
		}

		/// <summary>
		/// In a run: the track (live chunks, chunk objects made, distance, the items and decorations within
		/// 40 m of the rider, the NPC riders, the walls of the rider's chunk (Cave has a roof), the nearest roof ahead when it has none, and whether it is in the portal) and the rider (state, speed, place across the road, height above it,
		/// counters, the reaper's gap).
		/// </summary>
		static void Run(StringBuilder sb)
		{
			TrackManager track = UnityEngine.Object.FindObjectOfType<TrackManager>();
			if (track == null || track.CurrentPath == null) return;
			PlayerAvatar rider = CharHelper.GetAvatar();
			if (!rider) return;
			var near = new SortedDictionary<string, int>();
			foreach (Item item in UnityEngine.Object.FindObjectsOfType<Item>())
				if (item.gameObject.activeInHierarchy && item.attachedChunk != null && Vector3.Distance(item.transform.position, rider.trans.position) < 40f)
					near[item.itemType.ToString()] = near.TryGetValue(item.itemType.ToString(), out int n) ? n + 1 : 1;
			foreach (Decoration decoration in UnityEngine.Object.FindObjectsOfType<Decoration>())
				if (decoration.gameObject.activeInHierarchy && Vector3.Distance(decoration.transform.position, rider.trans.position) < 40f)
					near["Decoration"] = near.TryGetValue("Decoration", out int n) ? n + 1 : 1;
			// the NPC riders: type, state and metres ahead of the rider along the track
			var npcs = UnityEngine.Object.FindObjectsOfType<NpcAvatar>().Where(npc => npc.physics != null).Select(npc => string.Format(CultureInfo.InvariantCulture,
				"{0}:{1}:{2:+0;-0}", npc.npcType, npc.avatarStateMachine.GetCurrentState(), npc.physics.lastChunkBelowHitInfo.pathDistanceAbsolute - track.PlayerDistance));
			// every chunk object the pool ever made stays under it, live or waiting to be reused
			int made = UnityEngine.Object.FindObjectOfType<TrackChunkBehaviorPool>().transform.childCount;
			// the nearest roof (a chunk with a ceiling) ahead on the live track, as the rider sees the tunnel coming
			TrackChunk below = rider.physics.lastChunkBelowHitInfo.chunk;
			TrackChunk roof = below == null || below.sidewallMeshGenerator.hasCeiling ? null : track.CurrentPath.Behaviors.Select(b => b.chunk)
				.Where(c => c.absoluteDistance > below.absoluteDistance && c.sidewallMeshGenerator.hasCeiling).OrderBy(c => c.absoluteDistance).FirstOrDefault();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "track: {0} chunks ({4} made), distance {1:0}, near {2}; npcs {3}; walls {5}{7}{6}", track.CurrentPath.ChunkCount,
				track.PlayerDistance, string.Join(" ", near.Select(kv => kv.Key + "=" + kv.Value)), string.Join(" ", npcs), made,
				below != null ? below.sidewallType.ToString() : "none", track.InsidePortal ? ", in the portal" : "",
				roof != null ? string.Format(CultureInfo.InvariantCulture, ", roof in {0:0} m", roof.absoluteDistance - rider.physics.lastChunkBelowHitInfo.pathDistanceAbsolute) : ""));
			AvatarFlags f = rider.flags;
			ReaperManager reaper = UnityEngine.Object.FindObjectOfType<ReaperManager>();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
				"rider: {0}, speed {1:0.0}, side {9:0.0}, height {10:0.0}, travelled {2:0}, lives {3}, shields {4}, skullies {5}, bucks {6}, score {7}, reaper {8:0.0}",
				rider.avatarStateMachine.GetCurrentState(), rider.physics.velocity.magnitude, f.travelledDistance,
				rider.inventory.GetLives(), rider.inventory.GetShields(), f.collectedCoins, f.collectedBucks, f.score, reaper != null ? reaper.Distance : -1f,
				rider.physics.lastChunkBelowHitInfo.pathTangetDistance, rider.physics.lastChunkBelowHitInfo.pathPlaneDistance));
		}
	}
}
