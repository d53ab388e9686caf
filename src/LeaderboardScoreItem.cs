/*
 * Shows one LeaderboardScoreData in a pooled slider page: rank, score, name and level, with the
 * local player's row tinted green. The avatar comes from LeaderboardGUI.textureCache. When a page
 * becomes active, a missing avatar is requested through AddRequest and a placeholder is shown.
 * Update then polls the cache each frame so the picture appears once its download lands.
 */
using UnityEngine;

public class LeaderboardScoreItem : GUI3DPooledPageSliderItem<LeaderboardScoreData, LeaderboardPage>
{
	public GUI3DText rank;
	public GUI3DText score;
	public GUI3DText username;
	public GUI3DText levelText;
	public GUI3DObject bar;
	public GUI3DObject friendImage;
	
	private Texture2D nopicTexture;
	
	public override void Refresh ()
	{
		if (rank) {
			rank.Text = Item.rank.ToString ();	
		}
		
		if (score) {
			score.Text = Item.score.ToString ();	
		}
		
		if (username) {
			username.Text = Item.playerName;	
		}
		
		// Captured on the first refresh, before any LoadTexture call, so the placeholder is the
		// material's original texture.
		if (nopicTexture == null) {
			nopicTexture = (Texture2D)friendImage.ImageMaterial.mainTexture;	
		}		
		
		if (levelText) {
			levelText.Number = Item.level;
		}
		
		// The local player is matched by display name, so a friend with the same name is tinted
		// too.
		if (Item.playerName == GamePlayer.PlayerName) {
			bar.color = Color.green;
			bar.DuplicateMaterial = true;
			bar.RefreshMaterial (bar.Skin, true);
			bar.RefreshUV ();
			username.Color = Color.green;
			username.RefreshText ();
		} else {
			bar.color = new Color (1, 1, 1, 0.5f);
			bar.DuplicateMaterial = true;
			bar.RefreshMaterial (bar.Skin, true);
			bar.RefreshUV ();
			username.Color = Color.white;
			username.RefreshText ();
		}
		
		if (friendImage) {
			friendImage.RefreshUV ();
		
			// Refresh only reads the cache; downloads are requested in OnActivePage.
			if (!string.IsNullOrEmpty (Item.url)) {
				if (MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache.ContainsKey (Item.url)) {
					LoadTexture (MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache [Item.url]);	
				} else {
					LoadTexture (nopicTexture);
				}
			}
		}
	}
	
	protected override void OnActivePage ()
	{
		if (friendImage) {
			friendImage.RefreshUV ();

			if (!string.IsNullOrEmpty (Item.url)) {
				if (MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache.ContainsKey (Item.url)) {
					LoadTexture (MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache [Item.url]);	
				} else {
					// Each activation with an uncached URL queues it again; AddRequest does not
					// filter duplicates.
					MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.AddRequest (Item.url);
					LoadTexture (nopicTexture);
				}
			}
		}
	}
	
	private void LoadTexture (Texture2D tex)
	{
		friendImage.ImageMaterial.mainTexture = tex;
		friendImage.RefreshUV ();
	}
	
	public void Update ()
	{
		// While the URL is cached, the texture is reassigned every frame.
		if (!string.IsNullOrEmpty (Item.url) && MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache.ContainsKey (Item.url)) {
			LoadTexture (MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.textureCache [Item.url]);	
		}
	}
}
