/*
 * A full-screen colour over everything, used to hide scene changes and game resets. FadeOut covers
 * the screen: the colour goes from clear to opaque. FadeIn uncovers it: the colour goes from
 * opaque to clear, revealing the scene. Each fade starts from its own end (a FadeIn on a clear
 * screen first snaps it to opaque), and its callback runs once, when the fade is done. Starting a
 * new fade replaces the running one, whose callback is then dropped. The object is made on first
 * use and kept across scene loads.
 *
 * Time is taken from the real clock, not from Time.timeScale: the game fades out while paused and
 * only unpauses in the fade callback.
 */
using UnityEngine;

public delegate void FadeDone();

public class CameraFade : MonoBehaviorSingletonCreate<CameraFade>
{
	/// <summary>
	/// Draws above every other OnGUI drawing.
	/// </summary>
	const int GUI_DEPTH = -1000;

	/// <summary>
	/// The colour of the cover. Its alpha scales the fade's own alpha.
	/// </summary>
	public Color alphaColor = Color.black;

	float alpha;
	float fromAlpha;
	float toAlpha;
	float duration;
	float startTime;
	bool fading;
	FadeDone onFadeDone;
	Texture2D texture;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	protected override void Destroy()
	{
		if (texture != null)
		{
			Object.Destroy(texture);
			texture = null;
		}
	}

	/// <summary>
	/// Uncovers the screen over duration seconds.
	/// </summary>
	public void FadeIn(float duration)
	{
		FadeIn(duration, null);
	}

	public void FadeIn(float duration, FadeDone callback)
	{
		StartFade(1f, 0f, duration, callback);
	}

	/// <summary>
	/// Covers the screen with alphaColor over duration seconds.
	/// </summary>
	public void FadeOut(float duration)
	{
		FadeOut(duration, null);
	}

	public void FadeOut(float duration, FadeDone callback)
	{
		StartFade(0f, 1f, duration, callback);
	}

	void StartFade(float from, float to, float time, FadeDone callback)
	{
		fromAlpha = from;
		toAlpha = to;
		alpha = from;
		duration = time;
		startTime = Time.realtimeSinceStartup;
		onFadeDone = callback;
		fading = true;
	}

	public void Update()
	{
		if (!fading)
		{
			return;
		}

		float elapsed = Time.realtimeSinceStartup - startTime;
		if (duration > 0f && elapsed < duration)
		{
			alpha = Mathf.Lerp(fromAlpha, toAlpha, elapsed / duration);
			return;
		}

		alpha = toAlpha;
		fading = false;

		// Cleared before the call, so the callback may start the next fade.
		FadeDone callback = onFadeDone;
		onFadeDone = null;
		if (callback != null)
		{
			callback();
		}
	}

	public void OnGUI()
	{
		if (alpha <= 0f)
		{
			return;
		}

		if (texture == null)
		{
			texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, Color.white);
			texture.Apply();
		}

		Color previousColor = GUI.color;
		int previousDepth = GUI.depth;

		GUI.depth = GUI_DEPTH;
		GUI.color = new Color(alphaColor.r, alphaColor.g, alphaColor.b, alphaColor.a * alpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texture);

		GUI.color = previousColor;
		GUI.depth = previousDepth;
	}
}
