/*
 * Fills a shop page slider with every enabled item of one Type, passing the items container and
 * type selector to each entry as extra parameters. GUI3DInit fetches the Shop and populates;
 * GUI3DDestroy clears the Shop's listeners.
 */
using UnityEngine;
using System;

public class FilterTypePopulatePageSlider : MonoBehaviour, IGUI3DInit
{
    private ShopPageSlider pageSlider;
    
    public GUI3DObject ItemsContainer;
    public GUI3DObject SelectType;
    public string Type;
    public Vector3 ItemScale = Vector3.one;
    public GUI3DTransition transition;
    
    private string[] tags;
    private Shop shop;
    public void GUI3DInit()
    {
        shop = MonoBehaviorSingletonCreate<Shop>.Instance;
        Populate();
    }
    
    private void OnEnable()
    {
        // The items container starts hidden until a category entry is released.
        this.ItemsContainer.SetVisible(false);
    }
    
    public void GUI3DDestroy()
    {
        if(shop != null)
        {
            shop.ClearListeners();
        }
    }
    
    public void Populate()
    {
        pageSlider = GetComponent<ShopPageSlider>();
        ItemInfo[] items = MonoBehaviorSingletonCreate<Shop>.Instance.GetItemsByType(Type);
        if(items != null)
        {
            for(int i = 0; i < items.Length; i++)
            {
                ItemInfo item = items[i];
                if(item.Enabled)
                {   
                    // The order matters: the container goes at index 0 and the selector at 1, and
                    // the entry reads them back by position.
                    pageSlider.AddItem(item, new object[] { ItemsContainer, SelectType });
                }
            }
        }
    }
}
