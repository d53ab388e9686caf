/*
 * Keeps four HUD consumable icons (extra life, shield, clover and safety spring) switched between
 * a filled and an empty skin, following the avatar's inventory and abilities. It also shows or
 * hides the group through a transition, according to the game mode. Skin types are resolved in
 * Awake from the "Hud" skin group, Start caches the avatar and inventory and does a first sync,
 * and Update rechecks every 30th frame. Each Update* method repaints its icon only when its
 * boolean differs from the matching last* field.
 */
using UnityEngine;

public class ConsumablesGUI : MonoBehaviour 
{
    private const string skinGroup = "Hud";

    private const string skinLife = "Life_Icon";
    private const string skinEmptyLife = "Empty_Life_Icon";

    private const string skinShield = "Shield_Icon";
    private const string skinEmptyShield = "Empty_Shield_Icon";

    private const string skinClover = "Clover_Icon";
    private const string skinEmptyClover = "Empty_Clover_Icon";

    private const string skinSafetySpring = "SafetySpring_Icon";
    private const string skinEmptySafetySpring = "Empty_SafetySpring_Icon";

    public GUI3DTransition ConsumablesTransition;

    public GUI3DObject ExtraLife;
    public GUI3DObject Shields;
    public GUI3DObject Clovers;
    public GUI3DObject SafetySpring;

    /// <summary>
    /// These start true, so the first sync repaints only icons whose consumable is unavailable;
    /// available ones keep the skin they already had.
    /// </summary>
    private bool lastLives = true;
    private bool lastShields = true;
    private bool lastClover = true;
    private bool lastSafetySpring = true;

    private GUI3DSkinType skinLifeType;
    private GUI3DSkinType skinEmptyLifeType;
    private GUI3DSkinType skinShieldType;
    private GUI3DSkinType skinEmptyShieldType;
    private GUI3DSkinType skinCloverType;
    private GUI3DSkinType skinEmptyCloverType;
    private GUI3DSkinType skinSafetySpringType;
    private GUI3DSkinType skinEmptySafetySpringType;

    PlayerAvatar player;
    AvatarInventory playerInventory;

    /// <summary>
    /// Resolving the skin types here makes them ready before Start's first sync uses them.
    /// </summary>
    public void Awake() 
    {
        skinLifeType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinLife);
        skinEmptyLifeType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinEmptyLife);

        skinShieldType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinShield);
        skinEmptyShieldType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinEmptyShield);

        skinCloverType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinClover);
        skinEmptyCloverType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinEmptyClover);

        skinSafetySpringType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinSafetySpring);
        skinEmptySafetySpringType = GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinEmptySafetySpring);
    }
	
    public void Start() {
        // Without an available avatar, player and playerInventory stay unset; the initial sync is
        // then skipped and Update returns early on every frame.
        if (CharHelper.Available) {
            player = CharHelper.GetAvatar();
            playerInventory = CharHelper.GetAvatar().inventory;
        }

        if (playerInventory) {
            UpdateLives();
            UpdateShields();
            UpdateClover();
            UpdateSafetySpring();
        }

        if (GameModeManager.ShowConsumables()) {
            Show();
        } else {
            Hide();
        }
    }
	
    public void Update() 
    {
        if (!playerInventory) { return; }

        // While the mode hides consumables, Hide restarts the outro on every frame and the icon
        // checks are skipped.
        if (!GameModeManager.ShowConsumables()) {
            Hide();
            return;
        } else if (Time.frameCount % 30 == 0) {
            UpdateLives();
            UpdateShields();
            UpdateClover();
            UpdateSafetySpring();
        }
    }

    private void UpdateLives() {
        // The life icon follows the inventory count, while the other three icons use the avatar's
        // Can* checks.
        bool currentLives = playerInventory.GetLives() > 0;
        if (currentLives != lastLives) {
            lastLives = currentLives;
            if (currentLives) {
                ExtraLife.RefreshMaterial(skinLifeType);
            } else {
                ExtraLife.RefreshMaterial(skinEmptyLifeType);
            }
        }
    }

    private void UpdateShields() {
        bool currentShields = player.CanUseShields();
        if (currentShields != lastShields) {
            lastShields = currentShields;
            if (currentShields) {
                Shields.RefreshMaterial(skinShieldType);
            } else {
                Shields.RefreshMaterial(skinEmptyShieldType);
            }
        }
    }

    private void UpdateClover() {
        bool currentClover = player.CanUseLuckyBreakClover();
        if (currentClover != lastClover) {
            lastClover = currentClover;
            if (currentClover) {
                Clovers.RefreshMaterial(skinCloverType);
            } else {
                Clovers.RefreshMaterial(skinEmptyCloverType);
            }
        }
    }

    private void UpdateSafetySpring() {
        bool currentSafetySpring = player.CanUseSafetySprings();
        if (currentSafetySpring != lastSafetySpring) {
            lastSafetySpring = currentSafetySpring;
            if (currentSafetySpring) {
                SafetySpring.RefreshMaterial(skinSafetySpringType);
            } else {
                SafetySpring.RefreshMaterial(skinEmptySafetySpringType);
            }
        }
    }

    /// <summary>
    /// The intro plays only if the mode also shows the score, so the group can stay hidden even
    /// when ShowConsumables is true.
    /// </summary>
    public void Show() {
        if (GameModeManager.ShowScore()) {
            ConsumablesTransition.StartIntroTransition();
        }
    }

    public void Hide() {
        ConsumablesTransition.StartOutroTransition();
    }
}
