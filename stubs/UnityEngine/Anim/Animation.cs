// Stand-in for the Unity engine's legacy animation (Animation, AnimationState, AnimationClip,
// AnimationEvent): nothing moves, but each state keeps its settings and its time, which runs with
// simulated time (Time.time) while the state is enabled; a state that doesn't loop stops when its
// clip's length has passed. Each frame after Update, the clip's events whose times a playing state
// passed call their function on the scripts of the animation's object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }
		/// <summary>Seconds; a placeholder clip lasts 1 s unless set.</summary>
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; } = WrapMode.Default;
		internal AnimationEvent[] eventList = new AnimationEvent[0];
		public AnimationEvent[] events { get { return (AnimationEvent[])eventList.Clone(); } set { eventList = value ?? new AnimationEvent[0]; } }
		public void AddEvent(AnimationEvent evt) { eventList = eventList.Concat(new[] { evt }).ToArray(); }
	}

	/// <summary>Calls functionName, with the parameter its one argument takes, when the clip plays past time.</summary>
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal readonly Animation owner;
		bool on;
		float t;
		float syncedAt;
		float rate = 1f;
		float passed = -1f; // the events at times up to this one were sent

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner; this.clip = clip; this.name = name;
			wrapMode = owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip.wrapMode;
			syncedAt = Time.time;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float speed { get { return rate; } set { Sync(); rate = value; } }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; } = AnimationBlendMode.Blend;
		public float length { get { return clip.length; } }

		public bool enabled { get { Sync(); return on; } set { Sync(); on = value; } }
		public float time { get { Sync(); return t; } set { Sync(); t = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }

		internal bool Stops { get { WrapMode w = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode; return w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever; } }

		/// <summary>When (in Time.time) this enabled, stopping state reaches its end; +inf when it doesn't.</summary>
		internal float EndsAt
		{
			get
			{
				if (!on || !Stops || speed == 0f) return float.PositiveInfinity;
				float left = speed > 0f ? length - t : -t;
				return syncedAt + Math.Max(0f, left / speed);
			}
		}

		// brings the time up to now; a state that doesn't loop stops at its end, rewound
		internal void Sync()
		{
			float now = Time.time;
			if (on && owner.Running)
			{
				float end = EndsAt;
				if (end <= now) { Pass(length); on = false; t = 0f; weight = 0f; syncedAt = now; owner.Ended(this, end); return; }
				t += (now - syncedAt) * speed;
				Pass(t);
			}
			syncedAt = now;
		}

		internal void Start(float weightValue)
		{
			Sync();
			if (!on) Begin();
			on = true; weight = weightValue;
		}
		internal void Halt() { Sync(); on = false; t = 0f; weight = 0f; }
		internal void StartAt(float at) { Begin(); on = true; t = 0f; weight = 1f; syncedAt = at; Sync(); }

		// from here on the events are sent as the time passes them, those at the start too
		void Begin()
		{
			passed = t > 0f ? t : -1f;
			if (clip.eventList.Length > 0) owner.Watch();
		}
		// the events passed on the way to `to` (each round of a loop) are due
		void Pass(float to)
		{
			bool loops = wrapMode == WrapMode.Loop && length > 0f;
			foreach (AnimationEvent e in clip.eventList.OrderBy(e => e.time))
			{
				int times = loops ? (int)(Math.Floor((to - e.time) / length) - Math.Floor((passed - e.time) / length)) : passed < e.time && e.time <= to ? 1 : 0;
				for (int i = 0; i < times; i++) owner.due.Add(e);
			}
			passed = to;
		}

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recurse) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip defaultClip;
		AnimationClip[] clips = new AnimationClip[0]; // added clips and their names, slot by slot
		string[] clipNames = new string[0];
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] List<AnimationState> order;
		[NonSerialized] bool seenActive;
		[NonSerialized] readonly List<KeyValuePair<AnimationState, PlayMode>> queued = new List<KeyValuePair<AnimationState, PlayMode>>();
		[NonSerialized] internal readonly List<AnimationEvent> due = new List<AnimationEvent>();
		static readonly List<Animation> watched = new List<Animation>(); // those playing a clip with events

		WrapMode wrap = WrapMode.Default;

		public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; } }
		public bool playAutomatically { get; set; } = true;
		/// <summary>Setting it sets every state's wrap mode.</summary>
		public WrapMode wrapMode
		{
			get { return wrap; }
			set { wrap = value; foreach (AnimationState s in States.Values) s.wrapMode = value; }
		}

		internal bool Running { get { return isActiveAndEnabled; } }

		// ---- the states ----
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					order = new List<AnimationState>();
					for (int i = 0; i < clips.Length; i++) Add(clips[i], clipNames[i]);
					if (defaultClip != null && !states.ContainsKey(defaultClip.name)) Add(defaultClip, defaultClip.name);
				}
				return states;
			}
		}
		AnimationState Add(AnimationClip c, string n)
		{
			var s = new AnimationState(this, c, n);
			if (states.TryGetValue(n, out AnimationState old)) order.Remove(old);
			states[n] = s;
			order.Add(s);
			return s;
		}
		/// <summary>The state of that name: one for a clip that was added, else a placeholder made now.</summary>
		AnimationState State(string n)
		{
			if (n == null) return null;
			if (States.TryGetValue(n, out AnimationState s)) return s;
			AnimationClip c = defaultClip != null && defaultClip.name == n ? defaultClip : new AnimationClip { name = n };
			clips = clips.Concat(new[] { c }).ToArray();
			clipNames = clipNames.Concat(new[] { n }).ToArray();
			return Add(c, n);
		}

		// An animation that plays automatically is taken as started when first seen active and enabled.
		void Observe()
		{
			if (!Running) { seenActive = false; return; }
			if (seenActive) return;
			seenActive = true;
			if (playAutomatically && defaultClip != null && !States.Values.Any(s => s.enabled)) Play();
		}
		void SyncAll()
		{
			if (states == null) { var built = States; }
			Observe();
			foreach (AnimationState s in order.ToList()) s.Sync();
		}
		// a state that doesn't loop ended at `at`: the next queued one starts then
		internal void Ended(AnimationState s, float at)
		{
			if (queued.Count == 0 || order.Any(o => o != s && o.enabled && o.layer == s.layer)) return;
			var next = queued[0];
			queued.RemoveAt(0);
			next.Key.StartAt(at);
		}

		internal void Watch() { if (!watched.Contains(this)) watched.Add(this); }

		/// <summary>Each frame after Update: the events that the playing states passed call their functions.</summary>
		internal static void SendEvents()
		{
			foreach (Animation a in watched.ToList())
			{
				if (a.isDestroyed) { watched.Remove(a); continue; }
				a.SyncAll();
				List<AnimationEvent> now = a.due.ToList();
				a.due.Clear();
				foreach (AnimationEvent e in now) a.Send(e);
				if (!a.order.Any(s => s.enabled)) watched.Remove(a);
			}
		}
		void Send(AnimationEvent e)
		{
			if (!Running || string.IsNullOrEmpty(e.functionName)) return;
			foreach (Component c in gameObject.components.ToList())
			{
				MethodInfo m = c is MonoBehaviour && !c.isDestroyed ? Engine.FindMethod(c.GetType(), e.functionName, -1) : null;
				if (m == null || m.GetParameters().Length > 1) continue;
				Type p = m.GetParameters().Length == 0 ? null : m.GetParameters()[0].ParameterType;
				object arg = p == typeof(int) ? e.intParameter : p == typeof(float) ? e.floatParameter : p == typeof(string) ? e.stringParameter
					: p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
				Engine.Call(c, m, p == null ? new object[0] : new[] { arg });
			}
		}

		public AnimationState this[string name] { get { Observe(); return State(name); } }

		public bool isPlaying { get { SyncAll(); return order.Any(s => s.enabled); } }
		public bool IsPlaying(string name)
		{
			SyncAll();
			return States.TryGetValue(name, out AnimationState s) && s.enabled;
		}

		// ---- playing ----
		void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState s in order)
				if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer)) s.Halt();
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return defaultClip != null && Play(defaultClip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			SyncAll();
			AnimationState s = State(animation);
			if (s == null) return false;
			queued.Clear();
			StopOthers(s, mode);
			s.Start(1f);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			SyncAll();
			AnimationState s = State(animation);
			if (s != null) s.Start(targetWeight);
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			SyncAll();
			AnimationState s = State(animation);
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !order.Any(o => o.enabled && o.layer == s.layer)) { StopOthers(s, mode); s.Start(1f); }
			else queued.Add(new KeyValuePair<AnimationState, PlayMode>(s, mode));
			return s;
		}
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		public void Stop()
		{
			SyncAll();
			queued.Clear();
			foreach (AnimationState s in order) s.Halt();
		}
		public void Stop(string name)
		{
			SyncAll();
			if (States.TryGetValue(name, out AnimationState s)) s.Halt();
		}
		/// <summary>Would pose the object at the states' current times: nothing to do here.</summary>
		public void Sample() { SyncAll(); }

		// ---- clips ----
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null || newName == null) return;
			var list = clipNames.ToList();
			int i = list.IndexOf(newName);
			if (i >= 0) { clips = (AnimationClip[])clips.Clone(); clips[i] = clip; }
			else { clips = clips.Concat(new[] { clip }).ToArray(); clipNames = clipNames.Concat(new[] { newName }).ToArray(); }
			if (states != null) Add(clip, newName);
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName)
		{
			int i = Array.IndexOf(clipNames, clipName);
			if (i >= 0)
			{
				clips = clips.Where((c, k) => k != i).ToArray();
				clipNames = clipNames.Where((c, k) => k != i).ToArray();
			}
			if (states != null && states.TryGetValue(clipName, out AnimationState s)) { states.Remove(clipName); order.Remove(s); }
		}
		public void RemoveClip(AnimationClip clip)
		{
			foreach (AnimationState s in States.Values.Where(s => s.clip == clip).ToList()) RemoveClip(s.name);
		}
		public int GetClipCount() { return States.Count; }

		public IEnumerator GetEnumerator() { SyncAll(); return order.ToList().GetEnumerator(); }
	}
}
