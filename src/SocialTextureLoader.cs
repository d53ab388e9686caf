/*
 * Downloads profile pictures from a queue of URLs, at most MAX_CONCURRENT_REQUESTS at once and
 * spaced by TEXTURE_REQUEST_DELAY. Finished images are loaded into textures taken from
 * textureQueue and stored in the shared texture cache. Failed URLs go back in the queue, and the
 * spacing widens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialTextureLoader : MonoBehaviour {

	public class TextureRequest {


		public string url;
		public WWW request;

		public TextureRequest(string url) {
			this.url = url;
			this.request = null;
		}

	}

	/// <summary>
	/// These are static, so every loader instance shares both limits, including the delay that
	/// grows after errors.
	/// </summary>
	public static int MAX_CONCURRENT_REQUESTS = 2;
	public static float TEXTURE_REQUEST_DELAY = 0.05f;

	public delegate void OnRequestsFinished();
	public delegate void OnRequestsStarted();

	public event OnRequestsFinished OnRequestsFinishedEvent;
	public event OnRequestsStarted OnRequestsStartedEvent;

	private float timeCounter;

	private Queue<Texture2D> textureQueue = new Queue<Texture2D>();
	private Queue<TextureRequest> requestQueue = new Queue<TextureRequest>();
	private List<TextureRequest> pendingRequests = new List<TextureRequest>();

	/// <summary>
	/// URLs that are already cached, null or empty are not queued. The same uncached URL can be
	/// queued more than once.
	/// </summary>
	public void AddRequest(string url) {
		Texture2D cached = SocialTextureCacheManager.GetTexture(url);
		if (cached != null) {
			return;
		}

		if (!string.IsNullOrEmpty(url)) {
			requestQueue.Enqueue(new TextureRequest(url));
		}
	}

	public void ClearRequestQueue() {
		requestQueue.Clear();
	}

	public void Update() {
		timeCounter += Time.deltaTime;

		// Finished requests are collected here and removed after the loop, because pendingRequests
		// cannot change while it is being enumerated.
		List<TextureRequest> finished = new List<TextureRequest>();
		bool anyRequestFinished = false;

		foreach (TextureRequest r in pendingRequests) {
			if (r.request != null && string.IsNullOrEmpty(r.request.error) && r.request.isDone) {
				// A successful download is loaded and cached only when a spare texture is
				// available. Otherwise it is dropped as finished without being cached.
				if (textureQueue.Count > 0) {
					Texture2D tex = textureQueue.Dequeue();
					if (tex) {
						r.request.LoadImageIntoTexture(tex);

						SocialTextureCacheManager.CacheTexture(r.url, tex);
					}
				}
				anyRequestFinished = true;
				finished.Add(r);
			} else if (!string.IsNullOrEmpty(r.request.error)) {
				// Each error adds 0.05 s to the shared spacing, up to a maximum of 1.5 s. For
				// example, 0.05 becomes 0.20 after three errors.
				TEXTURE_REQUEST_DELAY = Mathf.Min(1.5f, TEXTURE_REQUEST_DELAY + 0.05f);
				finished.Add(r);
				Debug.Log("ERROR LOADING IMAGE, DELAY: " + TEXTURE_REQUEST_DELAY);

				//reenqueue
				AddRequest(r.url);

				anyRequestFinished = true;
			}
		}

		if (anyRequestFinished) {
			foreach (TextureRequest r in finished) {
				pendingRequests.Remove(r);
				r.request.Dispose();
				r.request = null;
			}
			// The finished event fires only when no request is left in flight.
			if (OnRequestsFinishedEvent != null && pendingRequests.Count == 0) {
				OnRequestsFinishedEvent();
			}
		}

		// At most one new request starts per frame, and only after the spacing delay has passed.
		if (timeCounter > TEXTURE_REQUEST_DELAY && requestQueue.Count > 0 && pendingRequests.Count < MAX_CONCURRENT_REQUESTS) {
			timeCounter = 0f;

			TextureRequest r = requestQueue.Dequeue();
			r.request = new WWW(r.url);
			pendingRequests.Add(r);
			// The started event fires only when the in-flight count goes from zero to one.
			if (OnRequestsStartedEvent != null && pendingRequests.Count == 1) {
				OnRequestsStartedEvent();
			}
		}

	}

}
