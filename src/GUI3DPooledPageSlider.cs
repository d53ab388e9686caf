/*
 * Keeps a master list of tagged items and places the ones that pass the filters onto pooled page
 * objects, creating a new child page whenever the page being filled is full. Pages sit side by
 * side at SpaceBetweenPages intervals along x, and the slider moves to -CurrentPage *
 * SpaceBetweenPages so the current page is centred. Item changes only set the refresh and
 * resetVisibility flags, and Update later rebuilds the page array, hides off-screen pages and
 * eases toward the target page. Dragging moves a tracked position and shows the neighbour being
 * revealed, then OnRelease decides whether the page turns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUI3DPooledPageSlider<T, PageType> : GUI3DInteractiveObject, IGUI3DInit where T : IComparable where PageType : GUI3DPooledPage<T, PageType>
{
	/// <summary>
	/// Update multiplies this by the remaining distance in pages, so the slide slows as it nears
	/// the target: with 512 units left and 1024 between pages, the speed is 3500 units per second.
	/// </summary>
	public const float EaseSpeed = 7000f;

	/// <summary>
	/// Current page shrinks by this much per page of distance from its resting point: with 0.1 and
	/// half a page off, its x and y scale is 0.95.
	/// </summary>
	public float Scaling;
	public float SpaceBetweenPages = 1024.0f;
	[NonSerialized]
	public float DragUntilTurnPage = 60.0f;
	public int ItemsCountPerWidth = 3;
	public int ItemsCountPerHeight = 2;
	public Vector2 SpaceBetweenItems = new Vector2(5, 0);
	public bool AllowSlideWhenOnePage = true;
	public Pool GUI3DObjectsPool;
	public string PoolName;
	
	private int currentPage = 0;
	private float currentSpeed = 0;
	/// <summary>
	/// Sorted by Id in Refresh, so an index here equals the page's Id.
	/// </summary>
	private GUI3DPooledPage<T, PageType>[] Pages;
	/// <summary>
	/// Set on a page change or release; Update eases only while it is true and clears it once the
	/// target page is reached.
	/// </summary>
	private bool refreshItems;
	private bool dragging;
	/// <summary>
	/// Set by addItem or by destroying an empty page; the next Update then rebuilds Pages from the
	/// children.
	/// </summary>
	private bool refresh;
	private bool resetVisibility;
	/// <summary>
	/// Mirrors Pages; its Count gives a new page's Id, name and x offset.
	/// </summary>
	private List<GUI3DPooledPage<T, PageType>> pagesList = new List<GUI3DPooledPage<T, PageType>>();
	/// <summary>
	/// Holds every added item, including filtered ones, so that refiltering can rebuild the pages.
	/// </summary>
	private List<Item> items = new List<Item>();
	/// <summary>
	/// Index of the page receiving the next item; it advances when that page fills.
	/// </summary>
	private int currentAddPage;
	/// <summary>
	/// Unrounded slider position; the transform only ever gets a rounded copy.
	/// </summary>
	private Vector3 position;
	private Vector3 rounded;
	/// <summary>
	/// Position when the drag began, used to tell the drag direction and restored on a cancelled
	/// drag.
	/// </summary>
	private Vector3 originalPosition;
	/// <summary>
	/// Parsed by SetFilter; null means no tag filtering.
	/// </summary>
	private string[] tags;
	
	private GUI3DOnPageChange pageChangeEvent = new GUI3DOnPageChange();
	private GUI3DOnPageSliderRefresh refreshEvent = new GUI3DOnPageSliderRefresh();
	
	public event OnPageChange PageChangeEvent;
	public event OnPageSliderRefresh RefreshEvent;
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public void GUI3DInit ()
	{
		Draggeable = true;
		
		pageChangeEvent.Target = this;
		refreshEvent.Target = this;
		
		// Resolves the pool by name only if none was assigned; addItem repeats this in case items
		// arrive before init.
		if (GUI3DObjectsPool == null && PoolName != string.Empty && MonoBehaviorSingleton<PoolManager>.Instance != null)
		{
			GUI3DObjectsPool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(PoolName);
		}
	}
	
	public void GUI3DDestroy ()
	{
		
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		
		// The setter does nothing while Pages is null or the page is already 0, so Refresh below
		// builds the pages first.
		CurrentPage = 0;
		
		Refresh();
		ResetVisibility();
		
		// Snaps to the resting point of page 0, then keeps position in step with the transform.
		FixPosition();
		
		position = transform.localPosition;		
	}
	
	public void OnDisable()
	{
		if (Pages != null)
		{
			foreach (GUI3DPooledPage<T, PageType> page in Pages)
			{
				Pages[currentPage].OnInactivePage();
				Pages[currentPage].gameObject.SetActive(false);
				// Returns each page's GUI objects to the shared pool.
				page.RecycleGUIObjects();
			}
		}
	}
	
	public virtual void OnRefresh()
	{
	}
	
	public virtual void OnPreRefresh()
	{
	}
	
	public void Refresh()
	{
		Refresh(false);
	}
	
	/// <summary>
	/// Unless a rebuild is needed, only refreshes the existing pages. A rebuild recycles every
	/// page's objects, destroys empty pages when more than one exists, then re-reads all child
	/// pages, inactive ones included.
	/// </summary>
	public void Refresh(bool force)
	{
		OnPreRefresh();
		
		if (Pages == null || refresh || force)
		{
			if (Pages != null)
			{
				foreach (GUI3DPooledPage<T, PageType> page in Pages)
				{
					page.OnInactivePage();
					page.RecycleGUIObjects();
				}
				
				foreach (GUI3DPooledPage<T, PageType> page in Pages)
				{
					if (page.ObjectsCount <= 0 && Pages.Length > 1)
					{
						// Destroy takes effect at frame end, so the page is detached first to keep
						// GetComponentsInChildren below from finding it again.
						page.transform.parent = null;
						Destroy(page.gameObject);
						
						refresh = true;
					}
				}
			}
			
			if (force || refresh || Pages == null)
			{
				pagesList.Clear();
				
				Pages = GetComponentsInChildren<GUI3DPooledPage<T, PageType>>(true);
				if (Pages != null)
				{
					foreach (GUI3DPooledPage<T, PageType> page in Pages)
					{
						page.Refresh();
						pagesList.Add(page);
					}
				}
			}
		}
		else if (Pages != null)
		{
			foreach (GUI3DPooledPage<T, PageType> page in Pages)
			{
				page.Refresh();
			}
		}
		
		// Raised only when pages were rebuilt because of the flag, not for a plain forced refresh.
		if (refresh && RefreshEvent != null)
		{
			RefreshEvent(refreshEvent);
		}
		
		refresh = false;
		
		if (Pages != null && Pages.Length > 0)
		{
			// GetComponentsInChildren returns hierarchy order, so the pages are sorted to make
			// each index match its Id.
			OrderPagesById(Pages);
			
			ObjectSize.x = SpaceBetweenPages * Pages.Length * 2;
			ObjectSize.y = 768f;
		}
		
		OnRefresh();
	}
	
	/// <summary>
	/// Places page i at SpaceBetweenPages * i (page 2 at 2048 with 1024 spacing), hides every page
	/// but the current one, then shows, refreshes and activates the current page.
	/// </summary>
	public void ResetVisibility()
	{
		resetVisibility = false;
		
		if (Pages != null && Pages.Length > 0)
		{
			for (int i = 0; i < Pages.Length; i++)
			{
				if (i != CurrentPage)
				{
					Pages[i].OnInactivePage();
					Pages[i].SetVisible(false);
				}
				
				Pages[i].transform.localPosition = Vector3.right * SpaceBetweenPages * i;
			}
			
			if (CurrentPage >= 0 && CurrentPage < Pages.Length)
			{
				Pages[CurrentPage].SetVisible(true);
				Pages[CurrentPage].Refresh();
				Pages[CurrentPage].OnActivePage();
			}
		}
	}
	
	public int CurrentPage
	{
		get
		{
			return currentPage;
		}
		set
		{
			// Ignores the same value, an out-of-range index or an empty page. Hides the old page
			// and its neighbours, then shows the target and the neighbour it comes from so both
			// stay visible while sliding: going from 1 to 2 shows pages 1 and 2.
			if (Pages != null)
			{
				if (currentPage != value && value >= 0 && value < Pages.Length && !Pages[value].IsEmpty())
				{
					Pages[currentPage].OnInactivePage();
					
					if (currentPage > 0 && Pages[currentPage - 1].IsVisible())
					{
						Pages[currentPage - 1].SetVisible(false);
						Pages[currentPage - 1].Refresh();
					}
					if (Pages[currentPage].IsVisible())
					{
						Pages[currentPage].SetVisible(false);
						Pages[currentPage].Refresh();
					}
					if (currentPage < Pages.Length - 1 && Pages[currentPage + 1].IsVisible())
					{
						Pages[currentPage + 1].SetVisible(false);
						Pages[currentPage + 1].Refresh();
					}
					
					if (value > 0 && value > currentPage && !Pages[value - 1].IsVisible())
					{
						Pages[value - 1].SetVisible(true);
						Pages[value - 1].Refresh();
					}
					if (!Pages[value].IsVisible())
					{
						Pages[value].SetVisible(true);
						Pages[value].Refresh();
					}
					if (value < Pages.Length - 1 && value < currentPage && !Pages[value + 1].IsVisible())
					{
						Pages[value + 1].SetVisible(true);
						Pages[value + 1].Refresh();
					}
					
					currentPage = value;
					
					pageChangeEvent.PageNum = currentPage;
					pageChangeEvent.Page = Pages[currentPage];
					
					if (PageChangeEvent != null)
					{
						PageChangeEvent(pageChangeEvent);
					}
					
					// Lets Update ease the slider to the new page.
					refreshItems = true;
				}
			}
		}
	}
	
	public int PagesCount
	{
		get
		{
			return (Pages == null ? 0 : Pages.Length);
		}
	}
	
	public bool IsLastPage()
	{
		// With no pages, both IsLastPage and IsFirstPage return true.
		if (Pages == null || Pages.Length == 0)
		{
			return true;
		}
		
		return (currentPage == Pages.Length - 1);
	}
	
	public bool IsFirstPage()
	{
		if (Pages == null || Pages.Length == 0)
		{
			return true;
		}
		
		return (currentPage == 0);
	}
	
	private void Update()
	{
		if (refresh)
		{
			Refresh();
		}
		
		if (resetVisibility)
		{
			ResetVisibility();
		}
		
		if (Pages == null || Pages.Length == 0)
		{
			return;
		}
		
		Transform t = transform;
		
		// Negative, because the slider moves left to bring pages on the right into view.
		float destPageX = -CurrentPage * SpaceBetweenPages;
		float dir = position.x < destPageX ? 1.0f : -1.0f;
		
		Vector3 scale = Pages[currentPage].transform.localScale; 
		// Shrinks the current page by its distance in pages from the target, scaled by Scaling.
		scale.x = scale.y = 1.0f - Scaling * Mathf.Abs((destPageX - position.x) / SpaceBetweenPages);
		scale.z = 1.0f;
		
		Pages[currentPage].transform.localScale = scale;
		
		
		if (!dragging && refreshItems)
		{
			// Easing pauses while a popup is open.
			if (GUI3DPopupManager.Instance == null || GUI3DPopupManager.Instance.CurrentPopup == null)
			{
				if (t.localPosition.x != currentPage * SpaceBetweenPages)
				{
		    		// The sign sets the direction: at -200 heading to -1024 with 1024 spacing, the
		    		// speed is -5625.
		    		currentSpeed = EaseSpeed * (destPageX - position.x) / SpaceBetweenPages;
		    		
		    		position.x += currentSpeed * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
		    		
		    		if (dir > 0.0f)
		    		{
		    			// Arrival is tested on the rounded value so a sub-unit gap counts as
		    			// arrived; then it snaps, hides neighbours, activates the page, loads its
		    			// assets and stops easing.
		    			if (Mathf.Round(position.x) >= destPageX)
		    			{
		    				position.x = destPageX;
		    				
							if (currentPage > 0 && Pages[currentPage - 1].IsVisible())
							{
								Pages[currentPage - 1].SetVisible(false);
								Pages[currentPage - 1].Refresh();
							}
							if (currentPage < Pages.Length - 1 && Pages[currentPage + 1].IsVisible())
							{
								Pages[currentPage + 1].SetVisible(false);
								Pages[currentPage + 1].Refresh();
							}
							
							Pages[currentPage].OnActivePage();
							Pages[currentPage].RefreshAssets();
							refreshItems = false;
		    			}
		    		}
					else
					{
		    			if (Mathf.Round(position.x) <= destPageX)
		    			{
			    			position.x = destPageX;
			    			
							if (currentPage > 0 && Pages[currentPage - 1].IsVisible())
							{
								Pages[currentPage - 1].SetVisible(false);
								Pages[currentPage - 1].Refresh();
							}
							if (currentPage < Pages.Length - 1 && Pages[currentPage + 1].IsVisible())
							{
								Pages[currentPage + 1].SetVisible(false);
								Pages[currentPage + 1].Refresh();
							}
							
							Pages[currentPage].OnActivePage();
							Pages[currentPage].RefreshAssets();
							refreshItems = false;
		    			}
					}
					
					// The transform gets whole units, while position keeps the fraction for the
					// next frame.
					rounded.x = Mathf.Round(position.x);
					rounded.y = Mathf.Round(position.y);
					rounded.z = Mathf.Round(position.z);
					transform.localPosition = rounded;
				}
			}
		}
	}
	
	public override void OnDrag (Vector3 relativePosition)
	{
		// Dragging is blocked when there is at most one page, unless allowed.
		if (!AllowSlideWhenOnePage)
		{
			if (Pages == null || Pages.Length <= 1)
			{
				return;
			}
		}
		
		// Ratio of the real screen to the reference screen; dividing the drag by it turns screen
		// pixels into reference units. For Stretch, a reference width of 1024 on a 2048 screen
		// gives 2, so a 100 pixel drag moves 50.
		Vector3 scale = new Vector3(1, 1, 1);
		
		// FIX TOUCH POSITION BASED ON DIFFERENT SCREEN SIZE REFERENCES
		if (AutoAdjustScale != GUI3DAdjustScale.None)
		{
			if (Screen.width != ReferenceScreenWidth || Screen.height != ReferenceScreenHeight)
			{
				float total = 0;
				float screen = 0;
				
				switch (AutoAdjustScale)
				{
					case GUI3DAdjustScale.Stretch:
					{
						scale.x = (scale.x / ReferenceScreenWidth) * Screen.width;
						scale.y = (scale.y / ReferenceScreenHeight) * Screen.height;
					}
					break;
					
					case GUI3DAdjustScale.StretchHorizontal:
					{
						scale.x = (scale.x / ReferenceScreenWidth) * Screen.width;
					}
					break;
					
					case GUI3DAdjustScale.StretchVertical:
					{
						scale.y = (scale.y / ReferenceScreenHeight) * Screen.height;
					}
					break;
					
					case GUI3DAdjustScale.StretchAverageToFitAspect:
					{
						total = (ReferenceScreenWidth + ReferenceScreenHeight) / 2.0f;
						screen = (Screen.width + Screen.height) / 2.0f;
						
						scale.x = (scale.x / total) * screen;
						scale.y = (scale.y / total) * screen;
					}
					break;
					
					case GUI3DAdjustScale.StretchMaxToFitAspect:
					{
						total = Mathf.Max(ReferenceScreenWidth, ReferenceScreenHeight);
						screen = Mathf.Max(Screen.width, Screen.height);
						
						scale.x = (scale.x / total) * screen;
						scale.y = (scale.y / total) * screen;
					}
					break;
					
					case GUI3DAdjustScale.StretchMinToFitAspect:
					{
						total = Mathf.Min(ReferenceScreenWidth, ReferenceScreenHeight);
						screen = Mathf.Min(Screen.width, Screen.height);
						
						scale.x = (scale.x / total) * screen;
						scale.y = (scale.y / total) * screen;
					}
					break;
				}
			}
		}
		
		relativePosition.x /= scale.x;
		// Only horizontal drags move the pages.
		relativePosition.y = 0.0f;
		
		if (!dragging)
		{
			// SAVE PREVIOUS POSITION
			originalPosition = position;
		}
		
		position += relativePosition;
		
		relativePosition.x = relativePosition.x - transform.localPosition.x;
		
		base.OnDrag(relativePosition);
		
		rounded.x = Mathf.Round(position.x);
		rounded.y = Mathf.Round(position.y);
		rounded.z = Mathf.Round(position.z);
		
		transform.localPosition = rounded;

		// MOVE TO LEFT
		if (currentPage < Pages.Length - 1 && position.x > originalPosition.x && Pages[currentPage + 1].IsVisible())
		{
			Pages[currentPage + 1].SetVisible(false);
			Pages[currentPage + 1].Refresh();
		}
		// MOVE TO RIGHT
		if (currentPage > 0 && position.x < originalPosition.x && Pages[currentPage - 1].IsVisible())
		{
			Pages[currentPage - 1].SetVisible(false);
			Pages[currentPage - 1].Refresh();
		}
		
		// SET ACTIVE PAGE OF MOVE TO RIGHT
		if (currentPage > 0 && position.x > originalPosition.x && !Pages[currentPage - 1].IsVisible())
		{
			Pages[currentPage - 1].SetVisible(true);
			Pages[currentPage - 1].Refresh();
		}
		// SET ACTIVE PAGE OF MOVE TO LEFT
		if (currentPage < Pages.Length - 1 && position.x < originalPosition.x && !Pages[currentPage + 1].IsVisible())
		{
			Pages[currentPage + 1].SetVisible(true);
			Pages[currentPage + 1].Refresh();
		}
		
		// Keeps originalPosition from being reset on later drag calls of the same gesture.
		dragging = true;
		isDragging = true;
	}

	public override void OnRelease ()
	{
		base.OnRelease ();
		
		// Turns only when the drag went at least DragUntilTurnPage from the resting point: from
		// page 0 at x -80, 80 >= 60 and x < 0, so the page moves forward. The setter may reject
		// the move, and the slider then eases back.
		if (dragging && Mathf.Abs(Mathf.Abs(position.x) - (CurrentPage * SpaceBetweenPages)) >= DragUntilTurnPage)
		{
			if (position.x > -CurrentPage * SpaceBetweenPages)
			{
				CurrentPage--;
			}
			else if (position.x < -CurrentPage * SpaceBetweenPages)
			{
				CurrentPage++;
			}
		}		
		
		// Set even without a turn, so Update eases the slider back into place.
		refreshItems = true;
		
		dragging = false;
		isDragging = false;
	}
	
	public override void OnCancelDrag ()
	{
		base.OnCancelDrag ();
		
		// Goes back to where the drag began.
		position = originalPosition;
	}
	
	private void OrderPagesById(GUI3DPooledPage<T, PageType>[] objects)
	{
		OrderPagesById(objects, 0, objects.Length - 1);
	}
	
	/// <summary>
	/// In-place quicksort by ascending Id around the middle element; callers pass only non-empty
	/// arrays, since the middle element is always read.
	/// </summary>
	private void OrderPagesById(GUI3DPooledPage<T, PageType>[] objects, int lo, int hi)
	{
		int i = (lo + hi) / 2;
		
		int id = objects[i].Id;
		int left = lo;
		int right = hi;
		
		do
		{
			while (objects[left].Id < id) left++;
			while (objects[right].Id > id) right--;
				
			if (left <= right)
			{
				GUI3DPooledPage<T, PageType> obj = objects[left];
				objects[left] = objects[right];
				objects[right] = obj;
					
				left++;
				right--;
			}
		} while (left <= right);
		
		if (lo < right)
		{
			OrderPagesById(objects, lo, right);
		}
		
		if (hi > left)
		{
			OrderPagesById(objects, left, hi);
		}
	}
	
	public void AddItem (T item)
	{
		// Stores a null tag, which passes only when no filter is set, while a string.Empty tag
		// passes every filter.
		AddItem (item, null, null);
	}
	
	public void AddItem (T item, object[] optionalParams)
	{
		AddItem (item, string.Empty, optionalParams);
	}
	
	public void AddItem (T item, string tag)
	{
		AddItem (item, tag, null);
	}
	
	/// <summary>
	/// Every item goes into the master list, even when CustomFilterVisibility keeps it off the
	/// pages.
	/// </summary>
	public void AddItem (T item, string tag, object[] optionalParams)
	{
		Item it = new Item();
		it.Tag = tag;
		it.Data = item;
		it.Params = optionalParams;
		
		items.Add(it);
		
		addItem(it);
	}
	
	public int GetItemIndexOnPage(T item)
	{
		for (int i = 0; i < items.Count; i++)
		{
			// Matches with Equals, while FindItem uses CompareTo; the first match wins and -1
			// means not in the list.
			if (items[i].Data.Equals(item))
			{
				return items[i].Page != null ? items[i].Page.GetItemIndex(item) : -1;
			}
		}
		
		return -1;
	}
	
	public int GetItemPageNumber(T item)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Data.Equals(item))
			{
				// After sorting, the Id is also the page's index and number.
				return items[i].Page != null ? items[i].Page.Id : -1;
			}
		}
		
		return -1;
	}
	
	public GUI3DPooledPageSliderItem<T, PageType> GetItemGuiObject (T item)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Data.Equals(item))
			{
				return items[i].Page != null ? items[i].Page.GetItemGuiObject(item) : null;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Applies only CustomFilterVisibility; tag filters are applied in RefreshItemsList, so items
	/// added after SetFilter show until the next refilter.
	/// </summary>
	private void addItem (Item item)
	{
		if (!CustomFilterVisibility(item.Data))
		{
			return;
		}
		
		GUI3DPooledPage<T, PageType> page;
		

		if (Pages == null || Pages.Length == 0 || currentAddPage >= Pages.Length || Pages[currentAddPage].IsFull())
		{
			// Casting through object lets the created object be treated as the generic page type.
			page = (GUI3DPooledPage<T, PageType>)(object)GUI3D.CreateObject(typeof(PageType));

			if (GUI3DObjectsPool == null && PoolName != string.Empty && MonoBehaviorSingleton<PoolManager>.Instance != null)
			{
				GUI3DObjectsPool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(PoolName);
			}
			page.SetPool(GUI3DObjectsPool);
			
			page.SetPageSlider(this);
			page.gameObject.name = "Page" + (pagesList.Count + 1);
			page.transform.parent = transform;
			page.AutoAdjustScale = AutoAdjustScale;
			
			// New pages go to the right of the existing ones at the slider's z, rounded to whole
			// units.
			Vector3 pos = page.transform.localPosition + Vector3.forward * transform.position.z + Vector3.right * SpaceBetweenPages * (float)(pagesList.Count);
			
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			pos.z = Mathf.Round(pos.z);

			page.transform.localPosition = pos;
			page.transform.localScale = new Vector3(1, 1, 1);
			
			// Numbered after the existing pages, so sorting puts it last.
			page.Id = pagesList.Count;
			page.ItemsCountPerWidth = ItemsCountPerWidth;
			page.ItemsCountPerHeight = ItemsCountPerHeight;
			page.SpaceBetweenItems = SpaceBetweenItems;
			
			pagesList.Add(page);
			Pages = pagesList.ToArray();
		}
		
		page = Pages[currentAddPage];
		page.AddItem(item.Data, item.Params);
		item.Page = page;

		// A full page moves the next item to a new page.
		if (page.IsFull())
		{
			currentAddPage++;
		}
		
		refresh = true;
		resetVisibility = true;
	}
	
	public void SetFilter(string filter)
	{
		// Semicolons split tags: "a;b" gives "a" and "b".
		tags = filter.Split(';');
		
		RefreshItemsList();
	}
	
	public void RefreshItem (T item)
	{
		Item i = FindItem(item);
		if (i != null)
		{
			// Items kept off every page have no page and are skipped.
			if (i.Page != null)
			{
				i.Page.RefreshItem(item);
			}
		}
	}
	
	/// <summary>
	/// Returns to the first page, empties all pages, then re-adds the items that pass both filters
	/// in master-list order. The forced refresh destroys pages left empty, and the position snaps
	/// to page 0.
	/// </summary>
	public void RefreshItemsList()
	{
		CurrentPage = 0;
		currentAddPage = 0;
		
		if (items.Count > 0)
		{
			foreach (GUI3DPooledPage<T, PageType> page in Pages)
			{
				page.Clear();
			}
			
			for (int i = 0; i < items.Count; i++)
			{
				Item it = items[i];
				it.Page = null;
				
				if (CustomFilterVisibility(it.Data))
				{
					// Items with an empty tag show under any filter.
					if (tags == null || it.Tag == string.Empty)
					{
						addItem(it);
					}
					else if (tags != null)
					{
						foreach (string tag in tags)
						{
							if (it.Tag == tag)
							{
								addItem(it);
								break;
							}
						}
					}
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log("No items...");
		}
		
		// so we reset the position to 0
		FixPosition();	
		
		Refresh(true);
		ResetVisibility();
	}
	
	protected virtual bool CustomFilterVisibility(T item)
	{
		return true;
	}
	
	/// <summary>
	/// Sets transform and position together so Update does not ease from a stale position.
	/// </summary>
	private void FixPosition()
	{
		Vector3 pos = transform.localPosition;
		pos.x = -currentPage * SpaceBetweenPages;
		transform.localPosition = position = pos;
	}
	
	public void ReplaceItem(T oldItem, T newItem)
	{
		ReplaceItem(oldItem, newItem, string.Empty, null);
	}
	
	public void ReplaceItem(T oldItem, T newItem, string tag)
	{
		ReplaceItem(oldItem, newItem, tag, null);
	}
	
	public void ReplaceItem(T oldItem, T newItem, object[] optionalParams)
	{
		ReplaceItem(oldItem, newItem, null, optionalParams);
	}
	
	/// <summary>
	/// Swaps the item on the same page, while its new record goes to the end of the master list, so
	/// it moves to the end at the next refilter.
	/// </summary>
	public void ReplaceItem(T oldItem, T newItem, string tag, object[] optionalParams)
	{
		Item it = FindItem(oldItem);
		
		if (it == null)
		{
			return;
		}
		
		if (it != null)
		{
			GUI3DPooledPage<T, PageType> found = it.Page;
			if (found != null)
			{
				found.RemoveItem(oldItem);
				found.AddItem(newItem, optionalParams);
			}
			
			items.Remove(it);
			it = new Item();
			it.Data = newItem;
			it.Params = optionalParams;
			it.Tag = tag;
			it.Page = found;
			
			items.Add(it);
			
			resetVisibility = true;
		}
	}
	
	/// <summary>
	/// After the removal, every remaining item leaves its page and is re-added from the first page
	/// in master order, so later items close the gap: with six items per page, removing the second
	/// item moves the seventh onto page 1.
	/// </summary>
	public void RemoveItem (T itemToRemove)
	{
		Item it = FindItem(itemToRemove);
		
		if (it == null)
		{
			return;
		}
		
		GUI3DPooledPage<T, PageType> page = it.Page;
		if (page != null)
		{
			page.RemoveItem(itemToRemove);
		}
		
		items.Remove(it);
		
		resetVisibility = true;
		
		foreach (Item i in items)
		{
			GUI3DPooledPage<T, PageType> pagei = i.Page;
			if (pagei != null)
			{
				pagei.RemoveItem(i.Data);
			}
		}
		
		currentAddPage = 0;
		
		foreach (Item i in items)
		{
			if (i.Page != null)
			{
				addItem(i);
			}
		}
	}
	
	/// <summary>
	/// pagesList is emptied, so the next page created is numbered from zero again.
	/// </summary>
	public void Clear()
	{
		foreach (Item i in items)
		{
			if (i.Page != null)
			{
				i.Page.RemoveItem(i.Data);
			}
		}
		
		pagesList.Clear();
		items.Clear();
		
		currentPage = 0;
		currentAddPage = 0;
		
		resetVisibility = true;
		Refresh(true);
	}
	
	private Item FindItem(T item)
	{
		foreach (Item i in items)
		{
			// Matches with CompareTo; with duplicates only the first is found.
			if (i.Data.CompareTo(item) == 0)
			{
				return i;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Page is null while the item is filtered out or not yet placed.
	/// </summary>
	public class Item
	{
		public T Data;
		public string Tag;
		public object[] Params;
		public GUI3DPooledPage<T, PageType> Page;
	}
	
	public delegate void OnPageChange(GUI3DOnPageChange evt);
	public delegate void OnPageSliderRefresh(GUI3DOnPageSliderRefresh evt);
}

/// <summary>
/// Base for the GUI object drawn for each item: Create stores the item, its parameters and the
/// owning slider, and the public ActivePage, RefreshAssets and InactivePage calls forward to
/// protected hooks for subclasses to override.
/// </summary>
public class GUI3DPooledPageSliderItem<T, PageType> : GUI3DObject where T : IComparable where PageType : GUI3DPooledPage<T, PageType>
{
	public T Item;
	public GUI3DPooledPageSlider<T, PageType> PageSlider;
	public object[] OptionalParams;
	
	public virtual void Create (T item, object[] optionalParams, GUI3DPooledPageSlider<T, PageType> pageSlider)
	{
		Item = item;
		PageSlider = pageSlider;
		OptionalParams = optionalParams;
	}
	
	public virtual void Refresh ()
	{
		
	}
	
	public virtual void ActivePage ()
	{
		OnActivePage();
	}
	
	public virtual void RefreshAssets ()
	{
		OnRefreshAssets();
	}
	
	public virtual void InactivePage ()
	{
		OnInactivePage();
	}
	
	protected virtual void OnActivePage ()
	{
		
	}
	
	protected virtual void OnInactivePage ()
	{
		
	}
	
	protected virtual void OnRefreshAssets ()
	{
		
	}
}
