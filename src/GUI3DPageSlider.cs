/*
 * Lays existing GUI3D objects out on pages of ItemsCountPerWidth by ItemsCountPerHeight slots,
 * pages side by side SpaceBetweenPages apart, and slides between them. AddItem and RemoveItem
 * move the items onto page objects made under the slider as needed; dragging moves the slider and
 * a drag of DragUntilTurnPage or more turns the page, after which the slider eases onto it.
 * ResetVisibility shows the current page and hides the others.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI3DPageSlider : GUI3DInteractiveObject
{
	/// <summary>
	/// Easing speed factor: the slider moves this many units a second per page of distance left.
	/// </summary>
	private const float EaseSpeed = 7000f;

	public float SpaceBetweenPages = 1024f;
	public float DragUntilTurnPage = 60f;
	public int ItemsCountPerWidth = 3;
	public int ItemsCountPerHeight = 2;
	public Vector2 SpaceBetweenItems = new Vector2(5f, 0f);

	private List<GUI3DObject> items = new List<GUI3DObject>();
	private List<GUI3DObject> pages = new List<GUI3DObject>();
	private int currentPage;
	private bool easing;
	private Vector3 position;
	private Vector3 dragStart;

	protected override void Awake()
	{
		Draggeable = true;
		base.Awake();
		position = transform.localPosition;
	}

	public void AddItem(GUI3DObject item)
	{
		if (item == null || items.Contains(item))
		{
			return;
		}
		items.Add(item);
		Layout();
		item.gameObject.SetActive(true);
		ResetVisibility();
	}

	public void RemoveItem(GUI3DObject item)
	{
		if (!items.Remove(item))
		{
			return;
		}
		if (item != null)
		{
			GUI3D gui = GetPanel();
			if (gui != null)
			{
				gui.RemoveGUI3DObject(item);
			}
			Destroy(item.gameObject);
		}
		Layout();
		if (currentPage >= PageCount())
		{
			currentPage = Mathf.Max(0, PageCount() - 1);
			easing = true;
		}
		ResetVisibility();
	}

	/// <summary>
	/// Places the pages side by side, shows the current one and hides the rest.
	/// </summary>
	public void ResetVisibility()
	{
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].transform.localPosition = Vector3.right * SpaceBetweenPages * i;
			pages[i].SetVisible(i == currentPage);
		}
	}

	private int ItemsPerPage()
	{
		return Mathf.Max(1, ItemsCountPerWidth * ItemsCountPerHeight);
	}

	private int PageCount()
	{
		return (items.Count + ItemsPerPage() - 1) / ItemsPerPage();
	}

	/// <summary>
	/// Puts every item on its page and slot, making or removing page objects to match.
	/// </summary>
	private void Layout()
	{
		int count = PageCount();
		while (pages.Count < count)
		{
			GUI3DObject page = GUI3D.CreateObject(typeof(GUI3DObject));
			page.gameObject.name = "Page" + (pages.Count + 1);
			page.transform.parent = transform;
			page.transform.localPosition = Vector3.right * SpaceBetweenPages * pages.Count;
			page.transform.localScale = Vector3.one;
			GUI3D gui = GetPanel();
			if (gui != null)
			{
				gui.AddGUI3DObject(page);
			}
			pages.Add(page);
		}
		while (pages.Count > count && pages.Count > 0)
		{
			GUI3DObject last = pages[pages.Count - 1];
			pages.RemoveAt(pages.Count - 1);
			last.transform.parent = null;
			Destroy(last.gameObject);
		}

		int perPage = ItemsPerPage();
		for (int i = 0; i < items.Count; i++)
		{
			GUI3DObject item = items[i];
			GUI3DObject page = pages[i / perPage];
			int slot = i % perPage;

			Vector3 scale = item.transform.localScale;
			if (item.transform.parent != page.transform)
			{
				item.transform.parent = page.transform;
				item.transform.localScale = scale;
				GUI3D gui = GetPanel();
				if (gui != null)
				{
					gui.AddGUI3DObject(item);
				}
			}

			Vector3 size = item.GetObjectSize();
			size.x *= scale.x;
			size.y *= scale.y;
			float spanX = (size.x + SpaceBetweenItems.x) * (ItemsCountPerWidth - 1) / 2f;
			float spanY = (size.y + SpaceBetweenItems.y) * (ItemsCountPerHeight - 1) / 2f;
			Vector3 pos = new Vector3(
				-spanX + slot % ItemsCountPerWidth * (size.x + SpaceBetweenItems.x),
				spanY - slot / ItemsCountPerWidth * (size.y + SpaceBetweenItems.y),
				-1f);
			item.transform.localPosition = pos;
		}
		ObjectSize = new Vector2(SpaceBetweenPages * Mathf.Max(1, pages.Count) * 2f, 768f);
	}

	public override void OnDrag(Vector3 relativePosition)
	{
		if (!isDragging)
		{
			dragStart = position;
			// The neighbours come into view while dragging.
			for (int i = 0; i < pages.Count; i++)
			{
				pages[i].SetVisible(Mathf.Abs(i - currentPage) <= 1);
			}
		}
		base.OnDrag(relativePosition);
		easing = false;
		Vector3 scale = transform.lossyScale;
		position.x += scale.x != 0f ? relativePosition.x / scale.x : relativePosition.x;
		transform.localPosition = position;
	}

	public override void OnRelease()
	{
		if (isDragging)
		{
			float moved = position.x - dragStart.x;
			if (moved <= -DragUntilTurnPage && currentPage < PageCount() - 1)
			{
				currentPage++;
			}
			else if (moved >= DragUntilTurnPage && currentPage > 0)
			{
				currentPage--;
			}
			isDragging = false;
			easing = true;
		}
		base.OnRelease();
	}

	public override void OnCancelDrag()
	{
		base.OnCancelDrag();
		position = dragStart;
		transform.localPosition = position;
		ResetVisibility();
	}

	private void Update()
	{
		if (!easing)
		{
			return;
		}
		float dest = -currentPage * SpaceBetweenPages;
		float speed = EaseSpeed * (dest - position.x) / Mathf.Max(1f, SpaceBetweenPages);
		position.x += speed * GUI3DManager.FrameDeltaTime();
		if (Mathf.Abs(dest - position.x) < 1f || Mathf.Sign(dest - position.x) != Mathf.Sign(speed))
		{
			position.x = dest;
			easing = false;
			ResetVisibility();
		}
		transform.localPosition = position;
	}
}
