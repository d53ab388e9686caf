/*
 * GUI object holding the items page slider, found on itself if unassigned.
 */
using UnityEngine;

public class ItemsContainer : GUI3DObject
{
    public ShopPageSlider ShopPageSlider;

    protected override void Awake()
    {
        base.Awake();

        if(ShopPageSlider == null)
        {
            ShopPageSlider = GetComponent<ShopPageSlider>();
        }
    }
}
