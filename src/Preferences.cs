/*
 * When enabled, shows the player's current avatar, snowboard, hat and scarf as icons; when
 * disabled, releases them. Each icon takes the skin named by its item's HD picture group and name.
 * A missing hat or scarf falls back to a fixed "empty" skin, while a missing avatar or snowboard
 * leaves that icon as it was. On disable, any volatile texture behind an icon is cleared and the
 * icon's skin is set to None.
 */
using UnityEngine;

public class Preferences : MonoBehaviour
{
    public GUI3DObject AvatarIcon;
    public GUI3DObject SnowboardIcon;
    public GUI3DObject HatIcon;
    public GUI3DObject ScarfIcon;

    /// <summary>
    /// Skin group and name used when no scarf or hat is equipped.
    /// </summary>
    private const string EmptyScarfSkinGroup = "ScarfsHDIcons";
    private const string EmptyScarfSkinName = "NoScarf";
    private const string EmptyHatSkinGroup = "HatsHDIcons";
    private const string EmptyHatSkinName = "Nohats";

    void OnEnable()
    {
        AvatarInfo playerAvatar = Shop.Instance.GetCurrentCharacter();
        // Icons that are not assigned are skipped. Each refresh follows the same order: reset
        // ObjectSize, set the material, then refresh the UVs.
        if (playerAvatar != null && AvatarIcon != null)
        {
            AvatarIcon.ObjectSize = Vector2.zero;
            GUI3DSkinType playerAvatarSkin = GUI3DGlobalParameters.Instance.GetSkinType(playerAvatar.HdPictureGroup, playerAvatar.HdPictureName);
            AvatarIcon.RefreshMaterial(playerAvatarSkin);
            AvatarIcon.RefreshUV();
        }

        GearInfo playerSnowboard = Shop.Instance.GetCurrentSnowboard();
        if (playerSnowboard != null && SnowboardIcon != null)
        {
            SnowboardIcon.ObjectSize = Vector2.zero;
            GUI3DSkinType playerSnowboardSkin = GUI3DGlobalParameters.Instance.GetSkinType(playerSnowboard.HdPictureGroup, playerSnowboard.HdPictureName);
            SnowboardIcon.RefreshMaterial(playerSnowboardSkin);
            SnowboardIcon.RefreshUV();
        }

        GearInfo playerHat = Shop.Instance.GetCurrentHat();
        // The item is checked before the icon, so a missing hat with an assigned icon shows the
        // empty skin rather than nothing.
        if (playerHat != null)
        {
            if (HatIcon != null)
            {
                HatIcon.ObjectSize = Vector2.zero;
                GUI3DSkinType playerHatSkin = GUI3DGlobalParameters.Instance.GetSkinType(playerHat.HdPictureGroup, playerHat.HdPictureName);
                HatIcon.RefreshMaterial(playerHatSkin);
                HatIcon.RefreshUV();
            }
        }
        else if (HatIcon != null)
        {
            // show empty
            HatIcon.ObjectSize = Vector2.zero;
            GUI3DSkinType playerHatSkin = GUI3DGlobalParameters.Instance.GetSkinType(EmptyHatSkinGroup, EmptyHatSkinName);
            HatIcon.RefreshMaterial(playerHatSkin);
            HatIcon.RefreshUV();
        }

        GearInfo playerScarf = Shop.Instance.GetCurrentScarf();
        // The scarf follows the same rule as the hat: its own skin when one is equipped, otherwise
        // the NoScarf skin.
        if (playerScarf != null)
        {
            if (ScarfIcon != null)
            {
                ScarfIcon.ObjectSize = Vector2.zero;
                GUI3DSkinType playerScarfSkin = GUI3DGlobalParameters.Instance.GetSkinType(playerScarf.HdPictureGroup, playerScarf.HdPictureName);
                ScarfIcon.RefreshMaterial(playerScarfSkin);
                ScarfIcon.RefreshUV();
            }
        }
        else if (ScarfIcon != null)
        {
            // show empty
            ScarfIcon.ObjectSize = Vector2.zero;
            GUI3DSkinType playerScarfSkin = GUI3DGlobalParameters.Instance.GetSkinType(EmptyScarfSkinGroup, EmptyScarfSkinName);
            ScarfIcon.RefreshMaterial(playerScarfSkin);
            ScarfIcon.RefreshUV();
        }
    }

    /// <summary>
    /// Only volatile textures are cleared. A non-volatile one stays loaded, and just the icon's
    /// skin is reset to None.
    /// </summary>
    void OnDisable()
    {
        if (ScarfIcon != null)
        {
            GUI3DSkin texture = GUI3DGlobalParameters.Instance.GetSkin(ScarfIcon.Skin);
            if (texture != null && texture.IsVolatile)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(texture);
            }
            ScarfIcon.Skin = GUI3DSkinType.None;
        }

        if (HatIcon != null)
        {
            GUI3DSkin texture = GUI3DGlobalParameters.Instance.GetSkin(HatIcon.Skin);
            if (texture != null && texture.IsVolatile)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(texture);
            }
            HatIcon.Skin = GUI3DSkinType.None;
        }

        if (SnowboardIcon != null)
        {
            GUI3DSkin texture = GUI3DGlobalParameters.Instance.GetSkin(SnowboardIcon.Skin);
            if (texture != null && texture.IsVolatile)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(texture);
            }
            SnowboardIcon.Skin = GUI3DSkinType.None;
        }

        if (AvatarIcon != null)
        {
            GUI3DSkin texture = GUI3DGlobalParameters.Instance.GetSkin(AvatarIcon.Skin);
            if (texture != null && texture.IsVolatile)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(texture);
            }
            AvatarIcon.Skin = GUI3DSkinType.None;
        }
    }
}
