// Stand-in for the Unity engine's Animator: there is no state machine to run, so the animator keeps
// the parameters it is given and the state last played (Play/CrossFade) on each layer, whose
// normalized time runs with simulated time (Time.time) at the animator's speed, a state lasting 1 s.
// A scene may give a controller a few tagged states and bool-driven transitions (AddState,
// AddTransition), which the animator follows on layer 0 when its state is asked for.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal class Transition { public string from, to, condition; public bool value; public float exitTime; }

		internal readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		internal readonly List<Transition> transitions = new List<Transition>();

		/// <summary>Gives the state the tag its AnimatorStateInfo reports.</summary>
		public void AddState(string name, string tag) { tags[name] = tag; }

		/// <summary>From the state (null: any other state) to another once the bool parameter has the
		/// value (no condition when null) and the state has run exitTime (normalized).</summary>
		public void AddTransition(string from, string to, string condition, bool value, float exitTime)
		{
			transitions.Add(new Transition { from = from, to = to, condition = condition, value = value, exitTime = exitTime });
		}
	}

	public struct AnimatorStateInfo
	{
		internal int fullHash, shortHash, tag;
		internal float norm, len;
		internal bool looping;

		/// <summary>True for the state's name, with or without its layer ("Base Layer.Run" or "Run").</summary>
		public bool IsName(string name) { int h = Animator.StringToHash(name); return fullHash != 0 && (h == fullHash || h == shortHash); }
		public int nameHash { get { return fullHash; } }
		public float normalizedTime { get { return norm; } }
		public float length { get { return len; } }
		public bool loop { get { return looping; } }
		public int tagHash { get { return tag; } }
		public bool IsTag(string tag) { return this.tag != 0 && Animator.StringToHash(tag) == this.tag; }
	}

	public sealed class Animator : Behaviour
	{
		const float StateLength = 1f;

		class LayerState { public string fullName, shortName; public int fullHash, shortHash; public float norm, syncedAt; }

		[NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		[NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
		[NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		float speedValue = 1f;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public int layerCount { get { return 1; } }
		public float speed
		{
			get { return speedValue; }
			set { foreach (LayerState l in layers.Values) Sync(l); speedValue = value; }
		}

		/// <summary>The CRC-32 of the name's UTF-8 bytes.</summary>
		public static int StringToHash(string name) { return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? "")); }

		// ---- parameters ----
		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return floats.TryGetValue(StringToHash(name), out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(StringToHash(name), out int v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(StringToHash(name), out bool v) && v; }
		public void SetTrigger(string name) { SetBool(name, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		// ---- states ----
		void Sync(LayerState l)
		{
			float now = Time.time;
			if (isActiveAndEnabled) l.norm += (now - l.syncedAt) * speedValue / StateLength;
			l.syncedAt = now;
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (stateName == null) return;
			int index = layer < 0 ? 0 : layer;
			string layerName = index == 0 ? "Base Layer" : "Layer " + index;
			int dot = stateName.LastIndexOf('.');
			string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
			string fullName = dot >= 0 ? stateName : layerName + "." + stateName;
			bool same = layers.TryGetValue(index, out LayerState l) && l.fullName == fullName;
			if (!same) l = new LayerState { fullName = fullName, shortName = shortName, fullHash = StringToHash(fullName), shortHash = StringToHash(shortName) };
			l.syncedAt = Time.time;
			if (!float.IsNegativeInfinity(normalizedTime)) l.norm = normalizedTime;
			else if (!same) l.norm = 0f;
			layers[index] = l;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		/// <summary>The state last played on the layer (an empty state, hash 0, before any).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex == 0) FollowTransitions();
			if (!layers.TryGetValue(layerIndex, out LayerState l)) return new AnimatorStateInfo { len = StateLength };
			Sync(l);
			int tag = 0;
			RuntimeAnimatorController c = runtimeAnimatorController;
			if (layerIndex == 0 && c != null && c.tags.TryGetValue(l.shortName, out string t)) tag = StringToHash(t);
			return new AnimatorStateInfo { fullHash = l.fullHash, shortHash = l.shortHash, tag = tag, norm = l.norm, len = StateLength };
		}

		/// <summary>Takes the controller's transitions whose conditions hold, a few at most.</summary>
		void FollowTransitions()
		{
			RuntimeAnimatorController c = runtimeAnimatorController;
			if (c == null || c.transitions.Count == 0) return;
			for (int step = 0; step < 4; step++)
			{
				layers.TryGetValue(0, out LayerState l);
				if (l != null) Sync(l);
				string current = l != null ? l.shortName : null;
				RuntimeAnimatorController.Transition taken = null;
				foreach (RuntimeAnimatorController.Transition tr in c.transitions)
				{
					if (tr.from == null ? current == tr.to : current != tr.from) continue;
					if (tr.condition != null && GetBool(tr.condition) != tr.value) continue;
					if (tr.exitTime > 0f && (l == null || l.norm < tr.exitTime)) continue;
					taken = tr;
					break;
				}
				if (taken == null) return;
				Play(taken.to, 0);
			}
		}
		/// <summary>No transitions run here: always the empty state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
	}
}
