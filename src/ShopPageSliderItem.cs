/*
 * Base view for one shop item in a pooled page slider. It subscribes to the shop's refresh, equip
 * and select events in Awake and redraws itself when an event concerns its own item id. The
 * button's release handler is attached only while the page is active.
 */
using UnityEngine;

public class ShopPageSliderItem : GUI3DPooledPageSliderItem<ItemInfo, ShopPage>
{
	public GUI3DText Name;
	public GUI3DObject Icon;
	public GUI3DButton Button;

	
	/// <summary>
	/// Icon's starting local position, captured in Awake for subclasses.
	/// </summary>
	protected Vector3 iconPosition;
	
	protected Shop shop;

	/// <summary>
	/// Keeps OnRelease from being added or removed twice when ActivePage or InactivePage repeat.
	/// </summary>
	private bool isActive;
	
	protected override void Awake()
	{
		base.Awake();
		if (shop == null)
		{
		  shop = Shop.Instance;
		}

		// Listeners are registered once per instance in Awake, not in Create, so they stay in
		// place when a pooled view is reused.
		if (shop != null)
		{
		   shop.AddRefreshEventListener(Refresh);
		   shop.AddEquipEventListener(OnEquip);
		   shop.AddUnequipEventListener(OnUnequip);
		   shop.AddSelectEventListener(OnSelect);
		   shop.AddUnselectEventListener(OnUnselect);
		}
		iconPosition = Icon.transform.localPosition;
	}
	
	public override void Create(ItemInfo item, object[] optionalParams,  GUI3DPooledPageSlider<ItemInfo, ShopPage> pageSlider)
	{
		base.Create(item, optionalParams, pageSlider);
		Tag = item.Tag;
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
	}
	
	public override void ActivePage()
	{
		base.ActivePage();
		if (Button != null && !isActive)
		{
			Button.ReleaseEvent += OnRelease;
		}
		isActive = true;
	}
	
	public override void InactivePage()
	{
		base.InactivePage();
		if (Button != null && isActive)
		{
			Button.ReleaseEvent -= OnRelease;
		}
		isActive = false;
	}
	
	protected virtual void OnRelease(GUI3DOnReleaseEvent evt)
	{
	}
	
	/// <summary>
	/// Compares ids because every item view receives every shop event.
	/// </summary>
	public virtual void OnEquip(ItemInfo item)
	{
		if (item.Id == Item.Id)
		{
			Refresh();
		}
	}
	
	public virtual void OnUnequip(ItemInfo item, bool equipNext)
	{
		if (item.Id == Item.Id)
		{
			Refresh();
		}
	}
	
	public virtual void OnSelect(ItemInfo item)
	{
		if (item.Id == Item.Id)
		{
			Refresh();
		}
		
	}
	
	public virtual void OnUnselect(ItemInfo item)
	{
		if (item.Id == Item.Id)
		{
			Refresh();
		}
	}
}
