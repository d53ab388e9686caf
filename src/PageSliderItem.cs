/*
 * Base for an entry in a GUI3DPageSlider. It stores its ItemInfo and copies the item's tag onto
 * itself. It reruns the virtual Refresh when enabled, and when an equip or unequip call concerns
 * its own item id.
 */
using UnityEngine;

public class PageSliderItem : GUI3DObject 
{
    public ItemInfo Item;
    public GUI3DPageSlider PageSlider;
    public GUI3DText Name;
    public GUI3DObject Icon;
    public GUI3DButton Button;

    protected Vector3 iconPosition;

	protected override void Awake ()
	{
		base.Awake();
        // Caches the icon's starting local position once in Awake so subclasses have a reference
        // point.
        iconPosition = Icon.transform.localPosition;
	}

    public virtual void Create(ItemInfo item, GUI3DPageSlider pageSlider)
    {
        Item = item;
		Tag = item.Tag;
        PageSlider = pageSlider;
    }

	public override void OnEnable()
	{
		base.OnEnable();

        if (Button != null)
        {
            // Attached on enable and detached on disable, so each enabled period holds one
            // subscription to the button's release event.
            Button.ReleaseEvent += OnRelease;
        }

		Refresh();
	}

	void OnDisable()
	{
        if (Button != null)
        {
            Button.ReleaseEvent -= OnRelease;
        }
	}

    public virtual void Refresh()
    {

    }

    protected virtual void OnRelease(GUI3DOnReleaseEvent evt){

    }



	public virtual void OnPurchase()
	{

	}

	public virtual void OnEquip(ItemInfo item)
	{
		if(item.Id == Item.Id)
		{
            Refresh();
		}
	}
	
	public virtual void OnUnequip(ItemInfo item, bool equipNext)
	{
		if(item.Id == Item.Id)
		{
            Refresh();
		}
	}
}
