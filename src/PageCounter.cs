/*
 * Draws a row of page bullets for a shop page slider, marking the current page with a different
 * skin. Refresh creates the bullets lazily, centred on the object's origin. Their skins are
 * updated when the page changes, when the Shop raises its refresh event, and on enable and start.
 * When the slider itself refreshes with a different page count, the old bullets are destroyed and
 * rebuilt.
 */
using UnityEngine;

public class PageCounter : MonoBehaviour
{
	public ShopPageSlider PageSlider;
	public bool ShowWhenOnePage;
	public float SpaceBetweenBullets = 50f;

	private const string SKIN_GROUP = "Objects";
	private const string CURRENT_PAGE_SKIN = "Current_Page";
	private const string OTHER_PAGE_SKIN = "Other_Page";

	private GUI3DObject[] pages;
	private GUI3DSkinType currentPageSkin;
	private GUI3DSkinType otherPageSkin;
	/// <summary>
	/// Page count the current bullets were built for, used to detect a change.
	/// </summary>
	private int lastPagesCount;

	private void Awake()
	{
		currentPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, CURRENT_PAGE_SKIN);
        otherPageSkin = GUI3DGlobalParameters.Instance.GetSkinType(SKIN_GROUP, OTHER_PAGE_SKIN);

        // Added in Awake, so slider refreshes reach RefreshItems even while this component is
        // disabled.
        if(PageSlider != null)
		{
			PageSlider.RefreshEvent += OnRefresh;

		}
	}

    private void Start()
    {
        Refresh();
    }

    private void OnEnable()
	{
		Shop shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		if(shop != null)
		{
			shop.AddRefreshEventListener(Refresh);
		}

		if(PageSlider != null)
		{
			PageSlider.PageChangeEvent += OnPageChange;
		}   
		
		Refresh();
	}

	private void OnDisable()
	{
		Shop shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		if(shop != null)
		{
			shop.RemoveRefreshEventListener(Refresh);
		}

		if(PageSlider != null)
		{
			PageSlider.PageChangeEvent -= OnPageChange;
		}   
	}

	private void Refresh()
	{
		if(PageSlider != null)
		{
			// With a single page no bullets are created unless ShowWhenOnePage is set.
			if(ShowWhenOnePage || PageSlider.PagesCount > 1)
            {
                // CreatePagesCounter leaves pages null when the slider has no pages, hence the
                // second check.
                if(pages == null)
                {
                    CreatePagesCounter();
                }
                if(pages != null)
                {
                    for(int i = 0; i < pages.Length; i++)
                    {
                        // Only skins that differ are refreshed, so normally just the old and new
                        // current bullets change.
                        if(i == PageSlider.CurrentPage)
                        {
                            if(pages[i].Skin != currentPageSkin)
                            {
                                pages[i].RefreshMaterial(currentPageSkin);
                            }
                        }
                        else 
                        {
                            if(pages[i].Skin != otherPageSkin)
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
        // Bullets are rebuilt only when the page count changed; otherwise only their skins are
        // updated.
        if(pages != null && lastPagesCount != PageSlider.PagesCount)
        {
            foreach(GUI3DObject page in pages)
            {
                Destroy(page.gameObject);
            }
            pages = null;
        }
        Refresh();
    }
    
    private void CreatePagesCounter()
    {
        if(PageSlider != null && pages == null && PageSlider.PagesCount > 0)
        {
            int count = PageSlider.PagesCount;
            float initialPosition = 0.0f;
            
            lastPagesCount = PageSlider.PagesCount;

            pages = new GUI3DObject[count];
            
            // Centres the row on x = 0. With 4 bullets 50 apart the first is at -(200-50)/2 = -75,
            // giving -75, -25, 25 and 75. With 3 bullets it is -floor(1.5)*50 = -50, giving -50, 0
            // and 50.
            if(count % 2 == 0)
            {
                initialPosition = -(count * SpaceBetweenBullets - SpaceBetweenBullets) / 2.0f;
            }
            else
            {
                initialPosition = -Mathf.Floor(count / 2.0f) * SpaceBetweenBullets;
            }

            for(int i = 0; i < count; i++)
            {
                // Each bullet starts with the other-page skin; Refresh then marks the current one.
                GUI3DObject page = GUI3DFactory.CreateGUI3DObject(gameObject, SKIN_GROUP, OTHER_PAGE_SKIN);
                Vector3 position = page.transform.localPosition;
                position.x = initialPosition + i * SpaceBetweenBullets;
                page.transform.localPosition = position;
                pages[i] = page;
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
