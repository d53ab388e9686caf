// Stand-in for the Unity engine's AnimationCurve: keys evaluated with cubic Hermite segments, clamped or wrapped outside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		WrapMode m_PreWrapMode = WrapMode.ClampForever;
		WrapMode m_PostWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				SortKeys();
			}
		}

		void SortKeys()
		{
			// stable sort by time
			Keyframe[] arr = m_Keys.ToArray();
			int[] order = new int[arr.Length];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (p, q) =>
			{
				int c = arr[p].time.CompareTo(arr[q].time);
				return c != 0 ? c : p.CompareTo(q);
			});
			m_Keys.Clear();
			for (int i = 0; i < order.Length; i++) m_Keys.Add(arr[order[i]]);
		}

		public Keyframe this[int index] { get { return m_Keys[index]; } }
		public int length { get { return m_Keys.Count; } }

		public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
		public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0) return 0F;
			if (count == 1) return m_Keys[0].value;
			Keyframe first = m_Keys[0], last = m_Keys[count - 1];
			float start = first.time, end = last.time, range = end - start;
			if (time < start)
			{
				if (range > 0F && m_PreWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, range);
				else if (range > 0F && m_PreWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, range);
				else return first.value;
			}
			else if (time > end)
			{
				if (range > 0F && m_PostWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, range);
				else if (range > 0F && m_PostWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, range);
				else return last.value;
			}
			// last key whose time is <= time
			int lo = 0, hi = count - 1;
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (m_Keys[mid].time <= time) lo = mid;
				else hi = mid;
			}
			return Interpolate(m_Keys[lo], m_Keys[hi], time);
		}

		/// <summary>
		/// This stub always uses a plain cubic Hermite segment built from the two tangents and
		/// never reads key weights, while Unity switches to a weighted curve when a key's weighted
		/// mode is set.
		/// </summary>
		static float Interpolate(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0F) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			float h00 = 2F * t3 - 3F * t2 + 1F;
			float h10 = t3 - 2F * t2 + t;
			float h01 = -2F * t3 + 3F * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
		}

		int IndexOfTime(float time, int ignore)
		{
			for (int i = 0; i < m_Keys.Count; i++)
				if (i != ignore && m_Keys[i].time == time) return i;
			return -1;
		}

		int InsertSorted(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			m_Keys.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value)
		{
			if (IndexOfTime(time, -1) >= 0) return -1;
			int index = InsertSorted(new Keyframe(time, value));
			SmoothTangents(index, 0F);
			return index;
		}

		public int AddKey(Keyframe key)
		{
			if (IndexOfTime(key.time, -1) >= 0) return -1;
			return InsertSorted(key);
		}

		// If another key already sits at key.time, the moved key keeps its old time.
		public int MoveKey(int index, Keyframe key)
		{
			if (index < 0 || index >= m_Keys.Count) throw new ArgumentException("Index out of bounds.");
			if (IndexOfTime(key.time, index) >= 0) key.time = m_Keys[index].time;
			m_Keys.RemoveAt(index);
			return InsertSorted(key);
		}

		public void RemoveKey(int index)
		{
			if (index < 0 || index >= m_Keys.Count) throw new ArgumentException("Index out of bounds.");
			m_Keys.RemoveAt(index);
		}

		// Makes in and out tangents equal; weight 0 averages the slopes to the neighbours,
		// positive weight leans toward the incoming slope, negative toward the outgoing.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= m_Keys.Count) throw new ArgumentException("Index out of bounds.");
			int count = m_Keys.Count;
			Keyframe key = m_Keys[index];
			float tangent = 0F;
			if (count >= 2)
			{
				bool hasPrev = index > 0, hasNext = index < count - 1;
				float slopeIn = 0F, slopeOut = 0F;
				if (hasPrev)
				{
					Keyframe p = m_Keys[index - 1];
					float dx = key.time - p.time;
					slopeIn = dx != 0F ? (key.value - p.value) / dx : 0F;
				}
				if (hasNext)
				{
					Keyframe n = m_Keys[index + 1];
					float dx = n.time - key.time;
					slopeOut = dx != 0F ? (n.value - key.value) / dx : 0F;
				}
				if (hasPrev && hasNext) tangent = slopeIn * (1F + weight) * 0.5F + slopeOut * (1F - weight) * 0.5F;
				else if (hasPrev) tangent = slopeIn;
				else tangent = slopeOut;
			}
			key.inTangent = tangent;
			key.outTangent = tangent;
			m_Keys[index] = key;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, 0.0f), new Keyframe(timeEnd, valueEnd, 0.0f, 0.0f));
		}
	}
}
