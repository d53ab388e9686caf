/*
 * Represents one gear category in a page slider. Releasing it hides the type selector, filters the
 * items slider by this item's tag and shows the items container. Refresh updates the child
 * affordable-count badge for Type and the tag, and sets the name and low-res icon. It also takes
 * the container and selector from the parameters passed by the populating slider. The icon shows
 * the currently equipped item for known tags and falls back to the category item itself. It
 * switches to the HD picture when assets are refreshed and back to low-res when the page goes
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class FilterTypeSelectItem : ShopPageSliderItem
{
    public string Type = "Gear";
    public ItemsContainer ItemsContainer;
    public GUI3DObject SelectType;

    private ShopPageSlider charPageSlider;
    private static Dictionary<string, int> numGearn;
    /// <summary>
    /// Set while an HD skin is shown, so the next skin change can free its volatile texture.
    /// </summary>
    private bool showHd = false;
    private AvailableItems availableItems;
    protected override void OnRelease(GUI3DOnReleaseEvent evt)
    {
        // Relies on ItemsContainer and SelectType, which Refresh fills from OptionalParams when
        // they are given.
        SelectType.SetVisible(false);
        charPageSlider = ItemsContainer.ShopPageSlider;
        charPageSlider.SetFilter(this.Item.Tag);
        ItemsContainer.SetVisible(true);
    }

    public override void Refresh()
    {
        if(this.Item == null)
        {
            return;
        }

        if(availableItems == null)
        {
            availableItems = transform.GetComponentInChildren<AvailableItems>();
        }

        if(availableItems != null)
        {
            availableItems.Type = Type;
            availableItems.Tag = Item.Tag;
            availableItems.Refresh();
        }

        if(Name != null)
        {
            Name.SetText(this.Item.Name);
        }
        SetIcon(false);

        // Item container
        if(OptionalParams != null && OptionalParams.Length >= 2)
        {
            // Expects the container at index 0 and the selector at index 1; an entry of the wrong
            // type leaves the inspector value in place.
            if(OptionalParams[0] is ItemsContainer)
            {
                ItemsContainer = (ItemsContainer)OptionalParams[0];
            }
            if(OptionalParams[1] is GUI3DObject)
            {
                SelectType = (GUI3DObject)OptionalParams[1];
            }
        }
    }
    
    protected override void OnActivePage()
    {
    
    }
    
    protected override void OnRefreshAssets()
    {
        SetIcon(true);
    }
    
    protected override void OnInactivePage()
    {
        SetIcon(false);
    }

    private void SetIcon(bool hiRes)
    {
        if(this.Item == null || !MonoBehaviorSingletonCreate<Shop>.IsAvailable())
        {
            return;
        }
        
        if(Icon != null)
        {
            // Tags outside the switch leave info null and fall back to this category's own item.
            ItemInfo info = null;
            // Icon for representation
            switch(Item.Tag)
            {
                case "Snowboard":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowboard();
                    break;
                case "Hat":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentHat();
                    break;
                case "Scarf":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentScarf();
                    break;
                case "Snowmobile":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowmobile();
                    break;
                case "AirMount":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentAirMount();
                    break;
                case "Jetpack":
                    info = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentJetpack();
                    break;
            }
            if(info == null)
            {
                info = this.Item;
            }
            
            // HD is used only when requested and both the HD group and name are non-empty;
            // otherwise the normal picture is used.
            GUI3DSkinType skinType;
            bool hd = false;
            
            // Check if hires is availble
            if(hiRes && info.HdPictureGroup != null && info.HdPictureGroup != string.Empty && info.HdPictureName != null && info.HdPictureName != string.Empty)
            {
                hd = true;
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(info.HdPictureGroup, info.HdPictureName);
            }
            else
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(info.PictureGroup, info.PictureName);
            }
            
            
            
            // Nothing is changed when the skin already matches, so repeated calls with the same
            // picture do no work.
            if(Icon.Skin != skinType)
            {
                if(Icon.Skin != GUI3DSkinType.None)
                {
                    // showHd is true when an HD skin was shown and hd when one is about to be,
                    // so in either case the old skin is released if it is volatile.
                    if(showHd || hd)
                    {
                        GUI3DSkin unload = GUI3DGlobalParameters.Instance.GetSkin(Icon.Skin);
                        if(unload.IsVolatile)
                        {
                            GUI3DGlobalParameters.Instance.ClearVolatileTexture(unload);
                        }
                        showHd = false;
                    }
                }
                Icon.InvertHorizontalUV = info.InvertH;
                // Offsets are added to the base iconPosition, not to the current position, so they
                // don't build up across refreshes.
                Vector3 pos = iconPosition;
                pos.x += info.OffsetX;
                pos.y += info.OffsetY;
                Icon.transform.localPosition = pos;
                // Scale is a percentage, so 80 gives 0.8; zero keeps the current scale.
                if(info.Scale != 0)
                {
                    Icon.transform.localScale = Vector3.one * (info.Scale/100f);
                }
                Icon.ObjectSize = Vector2.zero;
                Icon.RefreshMaterial(skinType);
                showHd = hd;
            }
        }
    }
}
