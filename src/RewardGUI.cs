/*
 * Fills a reward popup for a single reward. ShowMobReward turns a mob reward type and a string
 * item id into a RewardsManager reward type and an integer id, then hands them to ShowReward.
 * ShowReward switches off every reward visual and turns on only the one that fits the type, along
 * with a caption. A gear shop item appears as a 3D model loaded from Resources, stripped of its
 * behaviours, reskinned and placed under ModelContainer; any other shop item appears as a 2D icon.
 * The model is kept in a field and destroyed when the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an item reward on a popup.
/// </summary>
public class RewardGUI : MonoBehaviour
{
    /// <summary>
    /// Caption for the reward. Every branch of ShowReward sets it, except a scarf reward with no
    /// ScarfMesh, which keeps the previous text.
    /// </summary>
    public GUI3DText RewardDescription;
    /// <summary>
    /// The objects from here to EarlyStartMesh are prebuilt visuals for the counted reward types.
    /// ShowReward switches all of them off before it turns one back on.
    /// </summary>
    public GameObject RewardBucks;
    public GameObject RewardSkullies;
    public GameObject ShieldMesh;
    public GameObject CloverMesh;
    public GameObject SafetySpringMesh;
    public GameObject ResurrectMesh;
    public GameObject ScarfMesh;
    public GameObject EarlyStartMesh;

    /// <summary>
    /// Parent of the instantiated gear model. The model's local pose is measured from this
    /// transform.
    /// </summary>
    public GameObject ModelContainer;
    /// <summary>
    /// Flat icon, used only for shop items that are not gear.
    /// </summary>
    public GUI3DObject ItemIcon;
    /// <summary>
    /// Gear model instantiated by ShowReward. This component owns it, and OnDisable destroys it.
    /// </summary>
    private GameObject model;
    /// <summary>
    /// Materials copied for the current gear model, destroyed together with it.
    /// </summary>
    private List<Material> modelMaterials = new List<Material>();
    /// <summary>
    /// Materials copied onto ScarfMesh by the last scarf reward.
    /// </summary>
    private List<Material> scarfMaterials = new List<Material>();

    /// <summary>
    /// Closing the popup disables this component, so the instantiated model is never left behind in
    /// the scene.
    /// </summary>
    public void OnDisable()
    {
        DestroyModel();
    }

    private void DestroyModel()
    {
        if (model)
        {
            Destroy(model);
            model = null;
        }
        foreach (Material m in modelMaterials)
            Destroy(m);
        modelMaterials.Clear();
    }

    /// <summary>
    /// Both overloads only unpack the reward fields and forward them to the three-argument version.
    /// </summary>
    public void ShowMobReward(FredMobData mobData)
    {
        ShowMobReward(mobData.RewardType, mobData.RewardItemId, mobData.RewardItemCount);
    }
    public void ShowMobReward(FredMobRewardData mobRewardData)
    {
        ShowMobReward(mobRewardData.RewardType, mobRewardData.RewardItemId, mobRewardData.RewardItemCount);
    }

    /// <summary>
    /// Any type missing from the switch leaves the result as None, and then ShowReward is not
    /// called at all, so the popup keeps whatever it showed before.
    /// </summary>
    public void ShowMobReward(FredMobRewardType mobRewardType, string mobRewardItemId, int mobRewardItemCount)
    {
        RewardsManager.RewardType rewardType = RewardsManager.RewardType.None;
        switch(mobRewardType)
        {
            case FredMobRewardType.BUCKS: rewardType = RewardsManager.RewardType.Bucks; break;
            case FredMobRewardType.SKULLIES: rewardType = RewardsManager.RewardType.Skullies; break;
            case FredMobRewardType.SHOP_ITEM: rewardType = RewardsManager.RewardType.ShopItem; break;
            case FredMobRewardType.SHIELD: rewardType = RewardsManager.RewardType.Shield; break;
            case FredMobRewardType.SAFETY_SPRING: rewardType = RewardsManager.RewardType.SafetySpring; break;
            case FredMobRewardType.CLOVER: rewardType = RewardsManager.RewardType.Clover; break;
            case FredMobRewardType.SCARF: rewardType = RewardsManager.RewardType.Scarf; break;
            case FredMobRewardType.EARLY_START: rewardType = RewardsManager.RewardType.EarlyStart; break;
        }
        if(rewardType != RewardsManager.RewardType.None)
        {
            int itemId;
            // A non-numeric id becomes 0: "42" gives 42, while "abc" or an empty string gives 0.
            if(!int.TryParse(mobRewardItemId, out itemId))
                itemId = 0;
            ShowReward(rewardType, itemId, mobRewardItemCount);
        }
    }

	public void ShowReward(RewardsManager.Reward reward)
	{
        ShowReward(reward.Type, reward.ItemId, reward.Count);
	}

	/// <summary>
	/// Shows exactly one visual for the reward. Rewards with a count use the count only in the
	/// caption. For shop items and scarves, rewardItemId is looked up as a shop item id.
	/// </summary>
	public void ShowReward(RewardsManager.RewardType rewardType, int rewardItemId, int rewardItemCount)
    {
        // clean everything
        RewardBucks.SetActive(false);
        RewardSkullies.SetActive(false);
        ShieldMesh.SetActive(false);
        EarlyStartMesh.SetActive(false);
        ResurrectMesh.SetActive(false);
        SafetySpringMesh.SetActive(false);
        CloverMesh.SetActive(false);
		ScarfMesh.SetActive(false);
        ItemIcon.SetVisible(false);

        // The visuals were all switched off above, so each case only has to turn on its own one.
        switch (rewardType)
        {
            case RewardsManager.RewardType.ShopItem:
                // An unknown id leaves every visual off and, further down, sets an empty caption.
                ItemInfo item = Shop.Instance.GetItem(rewardItemId);
                if (item != null)
                {
                    // Gear gets a full 3D model. Every other shop item gets the flat icon in the
                    // else branch.
                    if(item is GearInfo)
                    {
                        GearInfo gearInfo = (GearInfo)item;
                        // The Resources path is "Character/", then a folder named after the tag,
                        // then the unskinned prefab name. A "Hat" tag looks in "Character/Hat/",
                        // and "AirMount" is redirected to "Character/Bird/".
                        string gearType = "Character/";

                        string prefab = AccessoryManager.UnskinString(gearInfo.Prefab);

                        if(gearInfo.Tag == "AirMount")
                            gearType += "Bird/";
                        else
                            gearType += gearInfo.Tag + "/";

                        GameObject loadedObj = Resources.Load(gearType + prefab) as GameObject;
                        // If the prefab is missing, no model is created, but the caption is still
                        // set to the item name.
                        if(loadedObj != null)
                        {
                            DestroyModel();
                            model = Instantiate(loadedObj) as GameObject;
                            if(model != null)
                            {
                                // Removes every script from the copy so that none of its gameplay
                                // logic runs inside the menu. The second pass also reaches
                                // inactive children. Destroy only takes effect at the end of the
                                // frame.
                                MonoBehaviour[] monos = model.GetComponents<MonoBehaviour>();
                                foreach(MonoBehaviour mono in monos)
                                {
                                    Destroy(mono);
                                }
                                monos = model.GetComponentsInChildren<MonoBehaviour>(true);
                                foreach(MonoBehaviour mono in monos)
                                {
                                    Destroy(mono);
                                }

                                // Setting a layer on the root does not change its children, so the
                                // renderer loop below copies this layer onto every renderer's
                                // object.
                                model.layer = LayerMask.NameToLayer("GUISpecial");

                                // The reskin is applied only if the texture for this item exists.
                                // Otherwise the prefab keeps its own texture.
                                string texturePath = AccessoryManager.GetTexturePathFromItemInfo(gearInfo);
                                Texture2D tex = Resources.Load(texturePath) as Texture2D;
                                if(tex != null)
                                {
                                    CharBuilder.RecursiveReskin(model.transform, tex, false);
                                }

                                Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
                                if(renderers != null)
                                {
                                    foreach(Renderer r in renderers)
                                    {
                                        r.gameObject.layer = model.layer;
                                        // Each renderer gets its own copy of its material before
                                        // the tint is set, so the white tint does not change the
                                        // shared material asset.
                                        r.sharedMaterial = new Material(r.sharedMaterial);
                                        modelMaterials.Add(r.sharedMaterial);
                                        r.sharedMaterial.SetColor("_TintColor", Color.white);
                                    }
                                }

                                // After parenting, scale, position and rotation are reset so the
                                // model starts exactly at the container's pose. The switch then
                                // adjusts the tags that need a different framing.
                                model.transform.parent = ModelContainer.transform;

                                model.transform.localScale = Vector3.one;
                                model.transform.localPosition = Vector3.zero;
                                model.transform.localRotation = Quaternion.identity;
                                // Jetpacks are turned 270 degrees about X. Snowmobiles are halved
                                // in size and lowered 0.2. Snowboards and hats get their own
                                // scale, offset and tilt. Any other tag keeps the plain container
                                // pose.
                                switch(gearInfo.Tag)
                                {
                                    case "Jetpack":
                                        model.transform.localRotation = Quaternion.Euler(270f, 0f, 0f);
                                        break;
                                    case "Snowmobile":
                                        model.transform.localScale = Vector3.one * 0.5f;
                                        model.transform.localPosition = new Vector3(0f, -0.2f, 0f);
                                        break;
                                    case "Snowboard":
                                        model.transform.localScale = Vector3.one * 0.8f;
                                        model.transform.localPosition = new Vector3(-0.1f, 0.38f, -0.4f);
                                        model.transform.localRotation = Quaternion.Euler(25f, 0f, 40f);
                                        break;
                                    case "Hat":
                                        model.transform.localScale = Vector3.one * 0.9f;
                                        model.transform.localPosition = new Vector3(0f, 0.5f, 0f);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The icon's skin comes from the item's picture group and name. ObjectSize
                        // is reset before the material is refreshed, and only then is the icon
                        // made visible.
                        GUI3DSkinType skinType = GUI3DGlobalParameters.Instance.GetSkinType(item.PictureGroup, item.PictureName);

                        ItemIcon.ObjectSize = Vector2.zero;
                        ItemIcon.RefreshMaterial(skinType);
                        ItemIcon.SetVisible(true);
                    }
                }
                // Shop items are captioned with their name, or with an empty string when the id is
                // unknown.
                RewardDescription.Text = item != null ? item.Name : string.Empty;
                break;
            case RewardsManager.RewardType.Shield:
                if (ShieldMesh != null)
                    ShieldMesh.SetActive(true);
                // Counted rewards put the count into the caption: a count of 3 reads "3 Shields!".
                RewardDescription.Text = string.Format("{0} Shields!", rewardItemCount);
                break;
            case RewardsManager.RewardType.EarlyStart:
                if (ShieldMesh != null)
                    EarlyStartMesh.SetActive(true);
                RewardDescription.Text = string.Format("{0} Early Starts!", rewardItemCount);
                break;
            case RewardsManager.RewardType.NOT_USED_Resurrect:
                if (ResurrectMesh != null)
                    ResurrectMesh.SetActive(true);
                RewardDescription.Text = string.Format("{0} Resurrects!", rewardItemCount);
                break;
            case RewardsManager.RewardType.SafetySpring:
                if(SafetySpringMesh != null)
                    SafetySpringMesh.SetActive(true);
                RewardDescription.Text = string.Format("{0} Safety Springs!", rewardItemCount);
                break;
            case RewardsManager.RewardType.Clover:
                if (CloverMesh != null)
                    CloverMesh.SetActive(true);
                RewardDescription.Text = string.Format("{0} Clovers!", rewardItemCount);
                break;
            case RewardsManager.RewardType.Scarf:
                if (ScarfMesh != null)
                {
                    ScarfMesh.SetActive(true);
                    
					// For a scarf, the item id selects a shop item whose prefab is treated as
					// gear. That prefab's skin texture is applied to the fixed ScarfMesh, and each
					// renderer gets a copied, white-tinted material, just as the gear model does.
					int playerAccessoryId = System.Convert.ToInt32(rewardItemId);
					ItemInfo playerAccessory = Shop.Instance.GetItem(playerAccessoryId);
					
					string prefab = ((GearInfo)playerAccessory).Prefab;
                    Texture skin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetAccessoryPrefabSkinTexture(prefab);
                    if (skin)
                    {
                        CharBuilder.RecursiveReskin(ScarfMesh.transform, skin, false);
                    }

                    Renderer[] renderers = ScarfMesh.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in renderers)
                    {
                        Material oldMaterial = r.sharedMaterial;
                        r.sharedMaterial = new Material(oldMaterial);
                        if (scarfMaterials.Remove(oldMaterial))
                            Destroy(oldMaterial);
                        scarfMaterials.Add(r.sharedMaterial);
                        r.sharedMaterial.SetColor("_TintColor", Color.white);
                    }

                    RewardDescription.Text = playerAccessory.Name;
				}
                break;
            case RewardsManager.RewardType.Skullies:
                RewardSkullies.SetActive(true);
                RewardDescription.Text = string.Format("{0} Skullies!", rewardItemCount);
                break;
            case RewardsManager.RewardType.Bucks:
                RewardBucks.SetActive(true);
                // Bucks rewards are captioned with the word "Gems", for example "10 Gems!".
                RewardDescription.Text = string.Format("{0} Gems!", rewardItemCount);
                break;
            default:
                // A None type or an unlisted type shows nothing and clears the caption.
                RewardDescription.Text = string.Empty;
                break;
        }
    }
}
