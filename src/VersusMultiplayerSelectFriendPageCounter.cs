/*
 * Draws one bullet per page of the friend slider and gives the bullet of the current page a
 * different skin from the rest. CreatePagesCounter builds the bullets lazily, and Refresh re-skins
 * them. Refresh runs on enable, again in Start, on every page change and whenever the Shop fires
 * its refresh. When the slider itself refreshes, RefreshItems compares the page count with
 * lastPagesCount. If the count changed, it destroys the bullets so that Refresh rebuilds them at
 * the new count.
 */
using UnityEngine;

public class VersusMultiplayerSelectFriendPageCounter : MonoBehaviour
{
	private const string SKIN_GROUP = "Objects";
	private const string CURRENT_PAGE_SKIN = "Current_Page";
	private const string OTHER_PAGE_SKIN = "Other_Page";
	
	public VersusMultiplayerSelectFriendPageSlider PageSlider;
	
	public bool ShowWhenOnePage;
	
	public float SpaceBetweenBullets = 50;
	
	private GUI3DObject[] pages;
	
	private GUI3DSkinType currentPageSkin;
	private GUI3DSkinType otherPageSkin;
	
	/// <summary>
	/// Page count at the time the bullets were last built; RefreshItems compares against it.
	/// </summary>
	private int lastPagesCount;
	
	private void Awake()
	{
		currentPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, CURRENT_PAGE_SKIN);
		otherPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, OTHER_PAGE_SKIN);
		
		if (PageSlider != null)
		{
			// Unlike PageChangeEvent, this subscription is made once in Awake and is not tied to
			// enable and disable.
			PageSlider.RefreshEvent += new GUI3DPooledPageSlider<VersusFriendData, VersusMultiplayerSelectFriendPage>.OnPageSliderRefresh(OnRefresh);
		}
	}
	
	private void Start()
	{	
		Refresh();
	}
	
	private void OnEnable()
	{
		Shop shop = Shop.Instance;
		if (shop != null)
		{
			shop.AddRefreshEventListener(Refresh);
		}
		
		if (PageSlider != null)
		{
			PageSlider.PageChangeEvent += new GUI3DPooledPageSlider<VersusFriendData, VersusMultiplayerSelectFriendPage>.OnPageChange(OnPageChange);
		}
		
		Refresh();
	}
	
	private void OnDisable()
	{
		Shop shop = Shop.Instance;
		if (shop != null)
		{
			shop.RemoveRefreshEventListener(Refresh);
		}
		
		if (PageSlider != null)
		{
			// Removing a newly built delegate works because C# delegates compare equal by target
			// and method.
			PageSlider.PageChangeEvent -= new GUI3DPooledPageSlider<VersusFriendData, VersusMultiplayerSelectFriendPage>.OnPageChange(OnPageChange);
		}
	}
	
	private void Refresh()
	{
		if (PageSlider != null)
		{
			// With a single page and ShowWhenOnePage off, no bullets are created, and any existing
			// ones are left as they are.
			if (ShowWhenOnePage || PageSlider.PagesCount > 1)
			{
				if (pages == null)
				{
					CreatePagesCounter();
				}
				
				if (pages != null)
				{
					for (int i = 0; i < pages.Length; ++i)
					{
						if (i == PageSlider.CurrentPage)
						{
							// The skin is compared first so that bullets already in the right
							// state skip RefreshMaterial.
							if (pages[i].Skin != currentPageSkin)
							{
								pages[i].RefreshMaterial(currentPageSkin);
							}
						}
						else
						{
							if (pages[i].Skin != otherPageSkin)
							{
								pages[i].RefreshMaterial(otherPageSkin);
							}
						}
					}
				}
			}
		}
	}
	
	private void RefreshItems()
	{
		// Bullets are destroyed only when the page count changed since they were built. Refresh
		// then recreates them, or builds none if the new count falls under the one-page rule.
		if (pages != null && lastPagesCount != PageSlider.PagesCount)
		{
			foreach (GUI3DObject page in pages)
			{
				Destroy(page.gameObject);
			}
		
			pages = null;
		}
		
		Refresh();
	}
	
	private void CreatePagesCounter()
	{
		if (PageSlider != null)
		{
			if (pages == null)
			{
				int pagesCount = PageSlider.PagesCount;
				
				float offset = 0;
				
				if (pagesCount > 0)
				{
					lastPagesCount = PageSlider.PagesCount;
					
					pages = new GUI3DObject[pagesCount];
					
					// Both branches centre the row on x = 0. Even case: 4 pages at 50 apart give
					// -(200-50)/2 = -75, so bullets sit at -75, -25, 25 and 75. Odd case: 3 pages
					// give -1*50 = -50, so bullets sit at -50, 0 and 50.
					if (pagesCount % 2 == 0)
					{
						offset = -(SpaceBetweenBullets * (pagesCount) - SpaceBetweenBullets) / 2;
					}
					else
					{
						offset = -Mathf.Floor(pagesCount / 2) * SpaceBetweenBullets;
					}
					
					for (int i = 0; i < pagesCount; ++i)
					{
						// Every bullet starts with the other-page skin, and Refresh applies the
						// current-page skin afterwards.
						GUI3DObject page = GUI3DFactory.CreateGUI3DObject(this.gameObject, SKIN_GROUP, OTHER_PAGE_SKIN);
						
						Vector3 pos = page.transform.localPosition;
						pos.x = offset + i * SpaceBetweenBullets;
						page.transform.localPosition = pos;
						
						pages[i] = page;
					}
				}
			}
		}
	}
	
	private void OnRefresh(GUI3DOnPageSliderRefresh evt)
	{
		RefreshItems();	
	}
	
	private void OnPageChange(GUI3DOnPageChange evt)
	{
		Refresh();
	}
}
