// Stand-in for the Unity engine's ParticleSystem (Shuriken) and its renderer: no particle is drawn,
// but a system keeps its settings and plays in simulated time (Time.time): it emits for its duration
// (for ever when looping) after its start delay, and counts the particles still alive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public sealed class ParticleSystem : Component
	{
		[NonSerialized] bool playing, paused, seenActive;
		[NonSerialized] float playStart = float.NaN; // Time.time at which the play began (delay included)
		[NonSerialized] float simulated;             // seconds simulated by Simulate while not playing
		[NonSerialized] float stoppedAt = float.NaN; // Time.time at which emission stopped
		[NonSerialized] float pausedAt;
		[NonSerialized] float clearedAt = float.NegativeInfinity; // particles emitted before this (own time) are gone
		[NonSerialized] readonly List<float> emittedDeaths = new List<float>(); // Emit()ted particles' ends

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemSimulationSpace simulationSpace { get; set; } = ParticleSystemSimulationSpace.Local;

		float Now { get { return paused ? pausedAt : Time.time; } }
		float Speed { get { return Math.Max(0f, playbackSpeed); } }
		/// <summary>Seconds of the play so far (delay excluded), in the system's own time.</summary>
		float Elapsed { get { return float.IsNaN(playStart) ? simulated : (Now - playStart) * Speed - startDelay; } }
		float EmitEnd { get { return loop ? float.PositiveInfinity : duration; } }

		// Nothing tells the system when it becomes active: it looks when asked. One that plays on awake is
		// taken as started when first seen active.
		void Observe()
		{
			bool active = gameObject != null && gameObject.activeInHierarchy;
			if (!active) { seenActive = false; return; }
			if (seenActive) return;
			seenActive = true;
			if (playOnAwake && !playing && !paused) Begin();
		}
		void Begin() { playing = true; paused = false; playStart = Time.time; stoppedAt = float.NaN; simulated = 0f; clearedAt = float.NegativeInfinity; }

		ParticleSystem[] Tree(bool withChildren)
		{
			if (!withChildren || gameObject == null) return new[] { this };
			return gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				p.Observe();
				if (p.paused) { p.playStart += Time.time - p.pausedAt; p.paused = false; p.playing = true; }
				else if (!p.playing || !float.IsNaN(p.stoppedAt)) p.Begin();
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				p.Observe();
				if (p.paused) { p.playStart += Time.time - p.pausedAt; p.paused = false; }
				if (p.playing && float.IsNaN(p.stoppedAt)) p.stoppedAt = Time.time;
				p.playing = false;
			}
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				p.Observe();
				if (p.playing && !p.paused) { p.paused = true; p.pausedAt = Time.time; p.playing = false; }
			}
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				p.emittedDeaths.Clear();
				if (!p.playing && !p.paused) { p.playStart = float.NaN; p.simulated = 0f; p.stoppedAt = float.NaN; }
				else if (!float.IsNaN(p.playStart)) p.clearedAt = p.Elapsed;
			}
		}

		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Tree(withChildren))
			{
				if (restart) { p.emittedDeaths.Clear(); p.clearedAt = float.NegativeInfinity; }
				float start = restart ? 0f : p.Elapsed;
				p.playing = false; p.paused = true; p.pausedAt = Time.time;
				p.playStart = Time.time - (start + t + p.startDelay) / Math.Max(0.0001f, p.Speed);
				p.stoppedAt = float.NaN;
			}
		}

		public void Emit(int count)
		{
			Observe();
			float end = Time.time + startLifetime / Math.Max(0.0001f, Speed);
			int room = Math.Max(0, maxParticles - particleCount);
			for (int i = 0; i < Math.Min(count, room); i++) emittedDeaths.Add(end);
		}

		public bool isPlaying
		{
			get
			{
				Observe();
				if (playing && !loop && Elapsed >= duration) { playing = false; stoppedAt = playStart + (duration + startDelay) / Math.Max(0.0001f, Speed); }
				return playing;
			}
		}
		public bool isPaused { get { Observe(); return paused; } }
		public bool isStopped { get { return !isPlaying && !paused; } }
		/// <summary>True while playing, paused or with particles still alive (of its children too, unless told).</summary>
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Tree(withChildren))
				if (p.isPlaying || p.paused || p.particleCount > 0) return true;
			return false;
		}

		/// <summary>The playback position: seconds into the current cycle of the duration.</summary>
		public float time
		{
			get
			{
				if (!isPlaying && !paused) return 0f;
				float e = Math.Max(0f, Elapsed);
				return loop && duration > 0f ? e % duration : Math.Min(e, duration);
			}
			set
			{
				if (float.IsNaN(playStart)) { simulated = value; return; }
				playStart = Now - (value + startDelay) / Math.Max(0.0001f, Speed);
			}
		}

		/// <summary>Particles alive: those emitted by Emit and those of the emission rate within a lifetime.</summary>
		public int particleCount
		{
			get
			{
				Observe();
				emittedDeaths.RemoveAll(d => d <= Now);
				float count = emittedDeaths.Count;
				if (enableEmission && !float.IsNaN(playStart))
				{
					float e = Elapsed;
					float emitTo = Math.Min(e, EmitEnd);
					if (!float.IsNaN(stoppedAt)) emitTo = Math.Min(emitTo, (stoppedAt - playStart) * Speed - startDelay);
					float emitFrom = Math.Max(Math.Max(0f, e - startLifetime), clearedAt);
					if (emitTo > emitFrom) count += emissionRate * (emitTo - emitFrom);
				}
				return (int)Math.Min(maxParticles, Math.Floor(count));
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }
}
