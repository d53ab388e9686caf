/*
 * Shows a social friend's name and picture. It uses the cached texture when there is one and a
 * placeholder until then. It can queue a download through the texture loader and polls the cache
 * every frame until the picture arrives.
 */
using UnityEngine;

public class SocialFriendDataLoader : MonoBehaviour {

	public SocialTextureLoader requestDispatcher;
	public GUI3DText username;
	public GUI3DObject friendImage;

	/// <summary>
	/// The placeholder is captured from the material on the first LoadFriend call, before any
	/// friend picture is assigned to it.
	/// </summary>
	Texture2D nopicTexture;
	SocialUserFriend friend;
	bool loaded = false;

	public void LoadFriend(SocialUserFriend friend) {
		if (friend == null)
			return;
		this.friend = friend;
		// Resetting loaded lets Update swap in the new friend's picture once it reaches the cache.
		loaded = false;
		if (username) username.Text = friend.Name;
		if (nopicTexture == null) nopicTexture = (Texture2D)friendImage.ImageMaterial.mainTexture;
		username.Color = Color.white;
		username.RefreshText();
		if (friendImage) {
			friendImage.RefreshUV();
			// LoadFriend never starts a download. A picture that is not cached shows the
			// placeholder until LoadImage requests it or another caller puts it in the cache.
			if (!string.IsNullOrEmpty(friend.Picture)) {
				if (SocialTextureCacheManager.ContainsTexture(friend.Picture)) {
					LoadTexture(SocialTextureCacheManager.GetTexture(friend.Picture));
				} else {
					LoadTexture(nopicTexture);
				}
			}
		}
	}

	public void LoadImage() {
		if (friendImage && friend != null) {
			friendImage.RefreshUV();
			if (!string.IsNullOrEmpty(friend.Picture)) {
				if (SocialTextureCacheManager.ContainsTexture(friend.Picture)) {
					LoadTexture(SocialTextureCacheManager.GetTexture(friend.Picture));
				} else {
					// The download result arrives in the cache later, and Update picks it up from
					// there.
					requestDispatcher.AddRequest(friend.Picture);
					LoadTexture(nopicTexture);
				}
			}
		}
	}

	void LoadTexture(Texture2D tex) {
		friendImage.ImageMaterial.mainTexture = tex;
		friendImage.RefreshUV();
	}

	public void Update() {
		// This polls every frame until the picture is found. After that, loaded stops further
		// lookups until the next LoadFriend.
		if (friend != null && !loaded) {
			if (SocialTextureCacheManager.ContainsTexture(friend.Picture)) {
				loaded = true;
				LoadTexture(SocialTextureCacheManager.GetTexture(friend.Picture));
			}
		}
	}
}
