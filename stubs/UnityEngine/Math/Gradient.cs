// Stand-in for the Unity engine's Gradient (with GradientColorKey and GradientAlphaKey): colour and alpha keys blended over time 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Gradient() { }

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set
			{
				GradientColorKey[] keys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
				Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
				m_ColorKeys = keys;
			}
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set
			{
				GradientAlphaKey[] keys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
				Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
				m_AlphaKeys = keys;
			}
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		/// <summary>
		/// Evaluate always blends linearly between neighbouring keys. Unity's Gradient also has a
		/// mode property whose Fixed setting makes Evaluate step from key to key, and this stub has
		/// no such setting.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color result = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck.Length > 0)
			{
				Color c;
				if (time <= ck[0].time) c = ck[0].color;
				else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
				else
				{
					int i = 1;
					while (ck[i].time < time) i++;
					GradientColorKey a = ck[i - 1], b = ck[i];
					float span = b.time - a.time;
					c = span > 0f ? Color.LerpUnclamped(a.color, b.color, (time - a.time) / span) : b.color;
				}
				result.r = c.r;
				result.g = c.g;
				result.b = c.b;
			}
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak.Length > 0)
			{
				float alpha;
				if (time <= ak[0].time) alpha = ak[0].alpha;
				else if (time >= ak[ak.Length - 1].time) alpha = ak[ak.Length - 1].alpha;
				else
				{
					int i = 1;
					while (ak[i].time < time) i++;
					GradientAlphaKey a = ak[i - 1], b = ak[i];
					float span = b.time - a.time;
					alpha = span > 0f ? a.alpha + (b.alpha - a.alpha) * (time - a.time) / span : b.alpha;
				}
				result.a = alpha;
			}
			return result;
		}
	}
}
