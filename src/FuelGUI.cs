/*
 * Shows the active vehicle's fuel as a marker sliding along local z between Position1 and
 * Position2, next to an icon for the vehicle type. The component starts disabled;
 * "VehicleEquippedEvent" enables it and plays the intro. Update then tracks fuel and icon each
 * frame, and when no vehicle is active or the mode hides fuel it plays the outro and disables
 * itself. Icon skins are resolved per vehicle type and resolved again after each game reset. The
 * icon's current skin holds a volatile texture reference, released when the icon changes or the
 * component is destroyed.
 */
using UnityEngine;

public class FuelGUI : MonoBehaviour {
    public GUI3DObject Icon;
    public GUI3DObject FuelIndicator;
    public float Position1;
    public float Position2;

    public bool Test = false;

    GUI3DTransition transition;
    float lastFuel;
    float diff;
    Vector3 position;

    GUI3DSkinType jetpackIcon;
    GUI3DSkinType snowballIcon;
    GUI3DSkinType snowmobileIcon;
    GUI3DSkinType birdIcon;
    GUI3DSkinType bombIcon;

    VehicleType lastVehicleType;
    GUI3DSkin lastSkin;

    public void Awake() {
        transition = GetComponent<GUI3DTransition>();
        lastFuel = 0;
        // diff is the marker's full travel; position keeps the indicator's starting x and y, so
        // only z ever changes.
        diff = Position2 - Position1;
        position = FuelIndicator.transform.localPosition;
        GameEventDispatcher.AddListener("VehicleEquippedEvent", OnVehicleEquipped);
        MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent += OnReset;
        UpdateIcons();
        // Disabled until a vehicle is equipped, so Update does not run before then.
        enabled = false;
    }

    public void OnDestroy() {
        if (MonoBehaviorSingleton<GameLogic>.IsAvailable()) {
            MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent -= OnReset;
        }
        GameEventDispatcher.RemoveListener("VehicleEquippedEvent", OnVehicleEquipped);

        if (lastSkin != null) {
            if (GUI3DGlobalParameters.Instance != null) {
                GUI3DGlobalParameters.Instance.DecreaseVolatileTextureReferenceCount(lastSkin);
            }
            lastSkin = null;
        }
    }

    // This happens when game object is deactivated (the fuel gui must be deactivated too to be removed from scene)
    public void OnDisable() {
        // Passing None clears the icon and releases its texture reference; Unity also calls this
        // when Update disables the component.
        UpdateVehicleIcon(VehicleType.None);
    }

    private void OnReset() {
        // Forgetting the last type makes the next icon update repaint even for the same vehicle,
        // which applies the newly resolved skins.
        lastVehicleType = VehicleType.None;
        UpdateIcons();
    }

    private void UpdateIcons() {
        // Check if we had any vehicle alias 
        if (MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Jetpack) == null) {
            jetpackIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Jetpack", MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentJetpack());
        } else {
            jetpackIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Jetpack", MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Jetpack));
        }

        if (MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Snowmobile) == null) {
            snowmobileIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Snowmobile", MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowmobile());
        } else {
            snowmobileIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Snowmobile", MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Snowmobile));
        }

        if (MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Bird) == null) {
            birdIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Bird", MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentAirMount());
        } else {
            birdIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Bird", MonoBehaviorSingleton<VehicleFactory>.Instance.GetVehicleAliasGearInfo(VehicleType.Bird));
        }

        snowballIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Snowball", null);
        bombIcon = GetVehicleSkin("Vehicle_Icons", "Icon_Bomb", null);
    }

    /// <summary>
    /// Tries the item's picture first (the HD picture at STANDARD quality, otherwise the regular
    /// one), then the default group and icon, and returns GUI3DSkinType.None if neither skin
    /// exists; a null item goes straight to the default.
    /// </summary>
    private GUI3DSkinType GetVehicleSkin(string defaultGroup, string defaultIcon, ItemInfo currentItem) {
        if (currentItem != null) {
            GUI3DSkin result;
            if (QualityManager.GetQuality() == Quality.STANDARD) {
                result = GUI3DGlobalParameters.Instance.GetSkin(currentItem.HdPictureGroup, currentItem.HdPictureName);
            } else {
                result = GUI3DGlobalParameters.Instance.GetSkin(currentItem.PictureGroup, currentItem.PictureName);
            }
            if (result != null) { return (GUI3DSkinType)result.id; }
        }

        GUI3DSkin defaultIconSkin = GUI3DGlobalParameters.Instance.GetSkin(defaultGroup, defaultIcon);
        if (defaultIconSkin != null) { return (GUI3DSkinType)defaultIconSkin.id; }
        return GUI3DSkinType.None;
    }

    public void Update() {
        PlayerAvatar player = CharHelper.GetAvatar();
        if (!player) { return; }

        if (player.ActiveVehicle != null && GameModeManager.ShowVehicleFuel()) {
            ShowVehicleInfo(player.ActiveVehicle);
        } else {
            // Disabling stops further Update calls until the next equip event enables the
            // component again.
            transition.StartOutroTransition();
            enabled = false;
        }
    }

    private void OnVehicleEquipped(object sender, GameEvent e) {
        Vehicle currentVehicle = CharHelper.GetAvatar().ActiveVehicle;
        if (currentVehicle != null && GameModeManager.ShowVehicleFuel()) {
            ShowVehicleInfo(currentVehicle);

            // The intro plays only when the panel is hidden or leaving, so re-equipping while it
            // is visible does not restart it.
            if (transition.CurrentState == GUI3DTransition.States.Hide || transition.CurrentState == GUI3DTransition.States.Outro) {
                transition.StartIntroTransition();
            }
            enabled = true;
        }
    }

    private void ShowVehicleInfo(Vehicle vehicle) {
        UpdateVehicleFuel(vehicle.fuel, vehicle.MaxFuel);
        UpdateVehicleIcon(vehicle.vehicleType);
    }

    private void UpdateVehicleFuel(float fuel, float maxFuel) {
        // An exact float comparison skips repositioning while the fuel is unchanged.
        if (fuel != lastFuel) {
            lastFuel = fuel;
            // Maps the fuel ratio linearly: with Position1 0, Position2 2 and fuel 25 of 100, z =
            // 0 + 2 × 25 / 100 = 0.5.
            position.z = Position1 + diff * fuel / maxFuel;
            FuelIndicator.transform.localPosition = position;
        }
    }

    private void UpdateVehicleIcon(VehicleType vehicleType) {
        if (vehicleType != lastVehicleType) {
            lastVehicleType = vehicleType;

            Icon.ObjectSize = Vector2.zero;

            // The old skin's reference is released before the new one is taken, so at most one
            // reference is held at a time.
            if (lastSkin != null) {
                GUI3DGlobalParameters.Instance.DecreaseVolatileTextureReferenceCount(lastSkin);
                lastSkin = null;
            }

            switch (vehicleType) {
                case VehicleType.None:
                    Icon.RefreshMaterial(GUI3DSkinType.None);
                    break;
                case VehicleType.Jetpack:
                	Icon.RefreshMaterial(jetpackIcon);
                    // Jetpack, snowmobile and bird icons are scaled to 0.66; snowball and bomb use
                    // full scale, and None leaves the scale as it was.
                    Icon.transform.localScale = new Vector3(0.66f, 0.66f, 1f);
                	break;
                case VehicleType.Snowmobile:
                	Icon.RefreshMaterial(snowmobileIcon);
                    Icon.transform.localScale = new Vector3(0.66f, 0.66f, 1f);
                	break;
                case VehicleType.Snowball:
                	Icon.RefreshMaterial(snowballIcon);
                    Icon.transform.localScale = Vector3.one;
                	break;
                case VehicleType.Bird:
                	Icon.RefreshMaterial(birdIcon);
                    Icon.transform.localScale = new Vector3(0.66f, 0.66f, 1f);
                	break;
                case VehicleType.JetpackBomb:
                	Icon.RefreshMaterial(bombIcon);
                    Icon.transform.localScale = Vector3.one;
                    break;
                default:
                    break;
            }
            // Looks up the skin the icon now carries and takes a reference on it; a null result
            // leaves nothing held.
            lastSkin = GUI3DGlobalParameters.Instance.GetSkin(Icon.Skin);
            if (lastSkin != null) {
                GUI3DGlobalParameters.Instance.IncreaseVolatileTextureReferenceCount(lastSkin);
            }
        }
    }
}
