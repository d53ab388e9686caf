/*
 * Draws one bullet per slider page, with the current page's bullet using the Current_Page skin.
 * The bullets are built lazily, only once the slider has pages, and only when there is more than
 * one page unless ShowWhenOnePage is set. A slider refresh that changes the page count destroys
 * and rebuilds them. Page changes, enable, Start and shop refresh events re-skin the existing
 * bullets.
 */
using UnityEngine;

public class LeaderboardPageCounter : MonoBehaviour
{
	private const string SKIN_GROUP = "Objects";
	private const string CURRENT_PAGE_SKIN = "Current_Page";
	private const string OTHER_PAGE_SKIN = "Other_Page";
	
	/// <summary>
	/// Distance between neighbouring bullets along local x.
	/// </summary>
	public float SpaceBetweenBullets = 50f;
	public LeaderboardPageSlider PageSlider; 
	public bool ShowWhenOnePage; 	
	
	private GUI3DObject[] pages;
	
	private GUI3DSkinType currentPageSkin;
	private GUI3DSkinType otherPageSkin;
	
	/// <summary>
	/// Page count at the time the bullets were built, compared by RefreshItems to detect a change.
	/// </summary>
	private int lastPagesCount;
	
	/// <summary>
	/// The slider's RefreshEvent is subscribed here, once; the page-change subscription instead
	/// follows enable and disable.
	/// </summary>
	private void Awake()
	{
		currentPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, CURRENT_PAGE_SKIN);
		otherPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, OTHER_PAGE_SKIN);
		if (PageSlider != null) {
			PageSlider.RefreshEvent += OnRefresh;	
		}
	}
	
	private void Start()
	{
		Refresh ();
	}
	
	private void OnEnable()
	{
		Shop shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		if (shop != null) {
			shop.AddRefreshEventListener (Refresh);
		}
		if (PageSlider != null) {
			PageSlider.PageChangeEvent += OnPageChange;	
		}
		
		Refresh ();
	}
	
	private void OnDisable()
	{
		Shop shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		if (shop != null) {
			shop.RemoveRefreshEventListener (Refresh);
		}
		if (PageSlider != null) {
			PageSlider.PageChangeEvent -= OnPageChange;	
		}
	}
	
	/// <summary>
	/// A bullet's material is refreshed only when its skin differs from the one it should have.
	/// </summary>
	private void Refresh()
	{
		if (PageSlider != null) {
			if (ShowWhenOnePage || PageSlider.PagesCount > 1) {
				if (pages == null) {
					CreatePagesCounter ();
				}
				if (pages != null) {
					for (int i = 0; i < pages.Length; i++) {
						if (i == PageSlider.CurrentPage) {
							if (pages [i].Skin != currentPageSkin) {
								pages [i].RefreshMaterial (currentPageSkin);
							}
						} else {
							if (pages [i].Skin != otherPageSkin) {
								pages [i].RefreshMaterial (otherPageSkin);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Bullets are destroyed only when the page count changed; otherwise this only re-skins them.
	/// </summary>
	private void RefreshItems()
	{
		if (pages != null && lastPagesCount != PageSlider.PagesCount) {
			foreach (GUI3DObject page in pages) {
				Destroy (page.gameObject);	
			}
			pages = null;
		}
		
		Refresh ();
	}
	
	/// <summary>
	/// Centers the row on local x = 0. For 4 pages at 50: offset -(200-50)/2 = -75, giving -75,
	/// -25, 25, 75. For 3 pages: -floor(1.5)*50 = -50, giving -50, 0, 50.
	/// </summary>
	private void CreatePagesCounter()
	{
		if (PageSlider != null) {
			// With zero pages nothing is built and pages stays null.
			if (pages == null && PageSlider.PagesCount > 0) {
				int pagesCount = PageSlider.PagesCount;
				float offset = 0;
				lastPagesCount = PageSlider.PagesCount;
				pages = new GUI3DObject[pagesCount];
				
				if (pagesCount % 2 == 0) {
					offset = -((pagesCount * SpaceBetweenBullets) - SpaceBetweenBullets) / 2f;
				} else {
					offset = -Mathf.Floor(pagesCount / 2f) * SpaceBetweenBullets;
				}
				
				for (int i = 0; i < pagesCount; i++) {
					// Every bullet starts with the Other_Page skin; Refresh then marks the current
					// one.
					GUI3DObject page = GUI3DFactory.CreateGUI3DObject(
						gameObject, SKIN_GROUP, OTHER_PAGE_SKIN);
					Vector3 position = page.transform.localPosition;
					position.x = offset + i * SpaceBetweenBullets;
					page.transform.localPosition = position;
					
					pages[i] = page;
				}
			}
		}
	}
	
	private void OnRefresh(GUI3DOnPageSliderRefresh evt)
	{
		RefreshItems ();
	}
	
	private void OnPageChange(GUI3DOnPageChange evt)
	{
		Refresh ();
	}
	
	
}
