/*
 * Displays the reward granted on level-up. SetReward adds the reward to the inventory and hides
 * every display slot whose type differs from it. It then shows the matching slot according to
 * reward type: a loaded and reskinned 3D gear model, an HD shop picture, a preset mesh, or a
 * bonus-cap icon with its count. Initialize hides all slots at start. A gear model spawned by
 * SetReward is held in model and destroyed in OnDisable.
 */
using System;
using UnityEngine;

public class LevelUpBonus : MonoBehaviorSingletonGUI3D<LevelUpBonus>
{
	/// <summary>
	/// Pairs a reward type with a GUI3D icon, a mesh, or both; null fields are skipped everywhere.
	/// </summary>
	[Serializable]
	public class Reward
	{
		public RewardsManager.RewardType Type;

		public GUI3DObject Item;

		public GameObject ItemMesh;
	}

	public LevelUpBonus.Reward[] Items;

	public GUI3DText Name;

	public GUI3DText BonusCapText;

	public GameObject ModelContainer;

	/// <summary>
	/// Gear model instantiated by SetReward for shop gear; OnDisable destroys it.
	/// </summary>
	private GameObject model;

	protected override void Initialize()
	{
		for (int i = 0; i < this.Items.Length; i++)
		{
			if (this.Items[i].Item != null)
			{
				this.Items[i].Item.SetVisible(false);
			}
			if (this.Items[i].ItemMesh != null)
			{
				this.Items[i].ItemMesh.SetActive(false);
			}
		}
	}

	private void OnEnable()
	{
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_LEVEL_UP);
	}

	private void OnDisable()
	{
		// Unity's object bool test is false for destroyed objects as well as null.
		if (this.model)
		{
			UnityEngine.Object.Destroy(this.model);
		}
		this.model = null;
	}

	public void SetReward(RewardsManager.Reward reward)
	{
		if (reward != null)
		{
			RewardsManager.AddRewardToInventory(reward);
		}
		else
		{
			return;
		}
		// num stays 0 when no slot matches; if several slots share the type, the last one wins.
		int num = 0;
		this.BonusCapText.Text = string.Empty;
		for (int i = 0; i < this.Items.Length; i++)
		{
			if (this.Items[i].Type == reward.Type)
			{
				num = i;
			}
			else
			{
				if (this.Items[i].Item != null)
				{
					this.Items[i].Item.SetVisible(false);
				}
				if (this.Items[i].ItemMesh != null)
				{
					this.Items[i].ItemMesh.SetActive(false);
				}
			}
		}
		// This recheck covers the no-match case: if slot 0 has another type, nothing is shown and
		// Name is untouched. Items must hold at least one entry.
		if (this.Items[num].Type == reward.Type)
		{
			switch (reward.Type)
			{
			case RewardsManager.RewardType.ShopItem:
			{
				ItemInfo item = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(reward.ItemId);
				if (item != null && this.Items[num].Item != null)
				{
					// Gear is shown as a 3D model loaded from "Character/<Tag>/<prefab>", with
					// "Bird" used as the folder for the AirMount tag.
					if (item is GearInfo)
					{
						GearInfo gearInfo = (GearInfo)item;
						string text = "Character/";
						string text2 = AccessoryManager.UnskinString(gearInfo.Prefab);
						if (gearInfo.Tag == "AirMount")
						{
							text += "Bird/";
						}
						else
						{
							text = text + gearInfo.Tag + "/";
						}
						GameObject gameObject = (Resources.Load(text + text2) as GameObject);
						if (gameObject != null)
						{
							// The instance is parented under ModelContainer below and kept in
							// model for cleanup.
							this.model = (UnityEngine.Object.Instantiate(gameObject) as GameObject);
							if (this.model != null)
							{
								string texturePathFromItemInfo = AccessoryManager.GetTexturePathFromItemInfo(gearInfo);
								Texture2D texture2D = Resources.Load(texturePathFromItemInfo) as Texture2D;
								if (texture2D != null)
								{
									CharBuilder.RecursiveReskin(this.model.transform, texture2D, false);
								}
								// The root is moved to the GUISpecial layer here, and each
								// renderer's object is moved in the loop.
								this.model.layer = LayerMask.NameToLayer("GUISpecial");
								Renderer[] modelRenderers = this.model.GetComponentsInChildren<Renderer>();
								if (modelRenderers != null)
								{
									for (int j = 0; j < modelRenderers.Length; j++)
									{
										Renderer renderer = modelRenderers[j];
										renderer.gameObject.layer = this.model.layer;
										// Renderers sit at IconPos locally, while the root is
										// zeroed inside the container afterwards.
										renderer.gameObject.transform.localPosition = reward.IconPos;
										// A per-renderer copy of the material is made first, so
										// tinting it white leaves the prefab's shared material
										// unchanged.
										renderer.sharedMaterial = new Material(renderer.sharedMaterial);
										renderer.sharedMaterial.SetColor("_TintColor", Color.white);
									}
								}
								// GetComponent returns only the first MonoBehaviour on the root,
								// so only that one is removed.
								MonoBehaviour component = this.model.GetComponent<MonoBehaviour>();
								if (component != null)
								{
									UnityEngine.Object.Destroy(component);
								}
								// Parenting comes before the local scale, rotation and position,
								// so those values are relative to ModelContainer.
								this.model.transform.parent = this.ModelContainer.transform;
								this.model.transform.localScale = reward.IconScale;
								this.model.transform.localRotation = reward.Rotation;
								this.model.transform.localPosition = Vector3.zero;
							}
						}
					}
					else
					{
						// Non-gear shop items show their HD picture skin in the icon slot instead
						// of a model.
						GUI3DSkinType skin = GUI3DGlobalParameters.Instance.GetSkinType(item.HdPictureGroup, item.HdPictureName);
						this.Items[num].Item.ObjectSize = Vector2.zero;
						this.Items[num].Item.RefreshMaterial(skin);
						this.Items[num].Item.SetVisible(true);
					}
				}
				// Name is set even when the shop has no item for the id.
				this.Name.Text = reward.Name;
				break;
			}
			case RewardsManager.RewardType.Shield:
			case RewardsManager.RewardType.NOT_USED_Resurrect:
			case RewardsManager.RewardType.SafetySpring:
			case RewardsManager.RewardType.Clover:
			case RewardsManager.RewardType.EarlyStart:
				if (this.Items[num].ItemMesh != null)
				{
					this.Items[num].ItemMesh.SetActive(true);
				}
				this.Name.Text = reward.Name;
				break;
			// Scarf reskins the preset mesh with the accessory's texture and tints every renderer
			// white, inactive ones included; .material gives each renderer its own instance.
			case RewardsManager.RewardType.Scarf:
				if (this.Items[num].ItemMesh != null)
				{
					this.Items[num].ItemMesh.SetActive(true);
					this.Name.Text = reward.Name;
					ItemInfo item2 = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(reward.ItemId);
					string prefab = ((GearInfo)item2).Prefab;
					Texture accessoryPrefabSkinTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.GetAccessoryPrefabSkinTexture(prefab);
					if (accessoryPrefabSkinTexture)
					{
						CharBuilder.RecursiveReskin(this.Items[num].ItemMesh.transform, accessoryPrefabSkinTexture, false);
					}
					Renderer[] scarfRenderers = this.Items[num].ItemMesh.GetComponentsInChildren<Renderer>(true);
					for (int k = 0; k < scarfRenderers.Length; k++)
					{
						Renderer scarfRenderer = scarfRenderers[k];
						scarfRenderer.material.SetColor("_TintColor", Color.white);
					}
				}
				break;
			case RewardsManager.RewardType.BonusCap:
				if (this.Items[num].Item != null)
				{
					GUI3DSkinType skin2 = GUI3DGlobalParameters.Instance.GetSkinType("Objects", "BonusCap_Icon");
					this.Items[num].Item.ObjectSize = Vector2.zero;
					this.Items[num].Item.RefreshMaterial(skin2);
					this.Items[num].Item.SetVisible(true);
				}
				// For example, Count 3 shows "x3"; other types keep the empty text set earlier.
				this.BonusCapText.Text = "x" + reward.Count;
				this.Name.Text = reward.Name;
				break;
			case RewardsManager.RewardType.Bucks:
				if (this.Items[num].ItemMesh != null)
				{
					this.Items[num].ItemMesh.SetActive(true);
				}
				this.Name.Text = reward.Name;
				break;
			case RewardsManager.RewardType.ExtraLife:
				if (this.Items[num].ItemMesh != null)
				{
					this.Items[num].ItemMesh.SetActive(true);
				}
				this.Name.Text = reward.Name;
				break;
			case RewardsManager.RewardType.Skullies:
				if (this.Items[num].ItemMesh != null)
				{
					this.Items[num].ItemMesh.SetActive(true);
				}
				this.Name.Text = reward.Name;
				break;
			}
		}
	}
}
