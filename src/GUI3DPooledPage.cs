/*
 * Keeps an ordered list of items and gives them pooled display objects only while the page is
 * visible. AddItem stores just the data. Refresh takes objects from the pool, parents them under
 * the page, registers them with the panel and places them in a centred grid. When the page is
 * hidden, Refresh returns them all to the pool. OnActivePage starts a countdown that Update runs
 * down, paused while a popup is open, and then RefreshAssets runs. SetPool must be called before
 * Refresh, or no display objects are made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class GUI3DPooledPage<T, PageType> : GUI3DObject
													where T : IComparable
													where PageType : GUI3DPooledPage<T, PageType> {
	/// <summary>
	/// Seconds counted down by Update, using GUI3DManager's DeltaTime, before RefreshAssets runs.
	/// </summary>
	public const float TimerToActivate = 0.5f;

	public int Id;
	public Vector2 SpaceBetweenItems = new Vector2(5f, 0f);
	public int ItemsCountPerWidth = 3;
	public int ItemsCountPerHeight = 2;

	/// <summary>
	/// List order is slot order: an entry's index decides its row and column in Refresh.
	/// </summary>
	private List<Item> objects = new List<Item>();
	private GUI3DPooledPageSlider<T, PageType> pageSlider;
	private Pool pool;
	private bool isActive;
	private bool activateCurrentPage;
	private float timer;

	private class Item {
		public T item;
		public PoolGameObject poolObject;
		public object[] optionalParams;
		public GUI3DPooledPageSliderItem<T, PageType> guiObject;
	}

	public void SetPool(Pool pool) {
		this.pool = pool;
	}

	/// <summary>
	/// Matches with Equals, while RefreshItem and RemoveItem match with CompareTo. Returns -1 both
	/// when the item is absent and when it has no display object.
	/// </summary>
	public int GetItemIndex(T item) {
		for(int i = 0; i < objects.Count; i++) {
			if(objects[i] != null) {
				if(objects[i].item.Equals(item) && objects[i].guiObject != null) {
					return i;
				}
			}
		}

		return -1;
	}

	public GUI3DPooledPageSliderItem<T, PageType> GetItemGuiObject(T item) {
		for(int i = 0; i < objects.Count; i++) {
			if(objects[i] != null) {
				if(objects[i].item.Equals(item) && objects[i].guiObject != null) {
					return objects[i].guiObject;
				}
			}
		}

		return null;
	}

	public void SetPageSlider(GUI3DPooledPageSlider<T, PageType> pageSlider) {
		this.pageSlider = pageSlider;
	}

	/// <summary>
	/// Items that already hold a pool object are skipped, so repeated Refresh calls keep their
	/// existing objects.
	/// </summary>
	private void CreateGUIObjects() {
		if(pool == null) {
			return;
		}

		for(int i = 0; i < objects.Count; i++) {
			Item item = objects[i];
			if(item.poolObject == null) {
				item.poolObject = (PoolGameObject)pool.Create();
			}
			else {
				continue;
			}

			if(item.poolObject != null) {
				item.guiObject = item.poolObject.GetComponent<GUI3DPooledPageSliderItem<T, PageType>>();
				if(item.guiObject != null) {
					SetParent(item);
					if(item.guiObject is IGUI3DInteractiveObject || item.guiObject is IGUI3DObject) {
						if(GetPanel() != null) {
							GetPanel().AddGUI3DObject((IGUI3DObject)item.guiObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each object is removed from the panel before it goes back to the pool. References are
	/// cleared on every entry, so the next CreateGUIObjects takes fresh objects.
	/// </summary>
	public void RecycleGUIObjects() {
		for(int i = 0; i < objects.Count; i++) {
			Item item = objects[i];
			if(item.poolObject != null) {
				if(item.guiObject != null) {
					if(item.guiObject is IGUI3DInteractiveObject || item.guiObject is IGUI3DObject) {
						if(GetPanel() != null) {
							GetPanel().RemoveGUI3DObject((IGUI3DObject)item.guiObject);
						}
					}
				}
				item.poolObject.Recycle();
			}
			item.poolObject = null;
			item.guiObject = null;
		}
	}

	public void RefreshItem(T item) {
		for(int i = 0; i < objects.Count; i++) {
			if(objects[i] != null) {
				if(objects[i].item.CompareTo(item) == 0 && objects[i].guiObject != null) {
					objects[i].guiObject.Refresh();
					break;
				}
			}
		}
	}

	public void Refresh() {
		if(IsVisible()) {
			CreateGUIObjects();
			for(int i = 0; i < objects.Count; i++) {
				if(objects[i] != null) {
					if(objects[i].guiObject != null) {
						objects[i].guiObject.Create(objects[i].item, objects[i].optionalParams, pageSlider);

						Vector3 posOffset;
						posOffset = new Vector3();
						Vector3 elementSize = objects[i].guiObject.GetObjectSize();
						elementSize.x *= objects[i].guiObject.transform.localScale.x;
						elementSize.y *= objects[i].guiObject.transform.localScale.y;
						Vector3 totalSize = elementSize;
						totalSize.x += SpaceBetweenItems.x;
						totalSize.y += SpaceBetweenItems.y;
						// Example: element width 10 at scale 1, spacing 5, 3 per row gives a
						// half-span of (10+5)*2/2 = 15, so the columns sit at x = -15, 0 and 15.
						totalSize.x *= ItemsCountPerWidth - 1;
						totalSize.y *= ItemsCountPerHeight - 1;
						totalSize /= 2f;
						posOffset.x = -totalSize.x + i % ItemsCountPerWidth * (elementSize.x + SpaceBetweenItems.x);
						// With height 8, spacing 0 and 2 rows, the half-span is 4, so row 0 sits
						// at y = 4 and row 1 at y = -4. Entries beyond width*height continue into
						// further rows below.
						posOffset.y = totalSize.y - (i / ItemsCountPerWidth) * (elementSize.y + SpaceBetweenItems.y);
						// Keeps the z offset that SetParent set.
						posOffset.z = objects[i].guiObject.transform.localPosition.z;
						objects[i].guiObject.transform.localPosition = posOffset;
						objects[i].guiObject.Refresh();
					}
				}
			}
		}
		else {
			RecycleGUIObjects();
		}
	}

	public void OnActivePage() {
		// Items are notified and the countdown restarted only on the first call after the page was
		// inactive. ForceRefresh runs every time.
		if(!isActive) {
			for(int i = 0; i < objects.Count; i++) {
				if(objects[i] != null) {
					if(objects[i].guiObject != null && IsVisible()) {
						objects[i].guiObject.ActivePage();
					}
				}
			}
			isActive = true;

			activateCurrentPage = true;
			timer = TimerToActivate;
		}

		GetPanel().ForceRefresh();
	}

	private void Update() {
		if(activateCurrentPage) {
			// While a popup is showing the timer is not decremented, so the countdown pauses and
			// resumes once the popup closes.
			if(GUI3DPopupManager.Instance == null || GUI3DPopupManager.Instance.CurrentPopup == null) {
				timer -= MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
				if(timer <= 0f) {
					RefreshAssets();
				}
			}
		}
	}

	/// <summary>
	/// Clears the pending flag, so Update stops counting. It can also be called directly to skip
	/// the delay.
	/// </summary>
	public void RefreshAssets() {
		for(int i = 0; i < objects.Count; i++) {
			if(objects[i] != null) {
				if(objects[i].guiObject != null && IsVisible()) {
					objects[i].guiObject.RefreshAssets();
				}
			}
		}

		timer = 0f;
		activateCurrentPage = false;
	}

	public void OnInactivePage() {
		for(int i = 0; i < objects.Count; i++) {
			if(objects[i] != null) {
				if(objects[i].guiObject != null && IsVisible()) {
					objects[i].guiObject.InactivePage();
				}
			}
		}
		isActive = false;

		// Cancels any pending asset refresh started by OnActivePage.
		activateCurrentPage = false;
	}

	private void SetParent(Item item) {
		// Unity keeps world scale when the parent changes, so the local scale is saved here and
		// put back after reparenting.
		Vector3 scale = item.guiObject.transform.localScale;
		item.guiObject.transform.position = Vector3.zero;
		item.guiObject.transform.parent = this.transform;
		item.guiObject.AutoAdjustScale = this.AutoAdjustScale;
		item.guiObject.transform.localScale = scale;
		item.guiObject.transform.localPosition = Vector3.zero - Vector3.forward; //Z-Offset for mobile scrollars to work properly for some reason.
	}

	public void AddItem(T item, object[] optionalParams) {
		Item i = new Item();
		i.item = item;
		i.poolObject = null;
		i.guiObject = null;
		i.optionalParams = optionalParams;
		objects.Add(i);
	}

	public void RemoveItem(T obj) {
		for(int i = 0; i < objects.Count; i++) {
			// Only the first match is removed. Later entries shift down one index, so their grid
			// slots move on the next Refresh.
			if(objects[i].item.CompareTo(obj) == 0) {

				if(objects[i].poolObject != null) {

					if(objects[i].guiObject != null && GetPanel() != null) {
						if(objects[i].guiObject is IGUI3DInteractiveObject || objects[i].guiObject is IGUI3DObject) {
							GetPanel().RemoveGUI3DObject((IGUI3DObject)objects[i].guiObject);
						}
					}
					objects[i].poolObject.Recycle();

					objects[i].poolObject = null;
					objects[i].guiObject = null;

				}

				objects.RemoveAt(i);
				break;
			}
		}
	}

	public T[] GetItems() {
		List<T> ret = new List<T>();
		for(int i = 0; i < objects.Count; i++) {
			ret.Add(objects[i].item);
		}
		return ret.ToArray();
	}

	public void Clear() {
		RecycleGUIObjects();
		objects.Clear();
	}

	public bool IsFull() {
		if(objects != null) {
			// For example, the default 3 by 2 grid is full at 6 items.
			return objects.Count >= ItemsCountPerWidth * ItemsCountPerHeight;
		}
		return false;
	}

	public bool IsEmpty() {
		if(objects != null) {
			return objects.Count == 0;
		}

		return true;
	}

	public int ObjectsCount {
		get {
			if(objects != null) {
				return objects.Count;
			}

			return 0;
		}
	}
}
