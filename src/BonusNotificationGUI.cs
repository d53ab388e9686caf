/*
 * Shows a short, tilted text popup for game events: vehicles, lucky breaks, the reaper, collected
 * items, and shield or spring saves. Awake loads the localized table and registers the dispatcher
 * listeners, which OnDestroy removes. Show runs the pop intro and tracks CurrentState through
 * Intro, Show and Hide; after the intro ends, the next start of the pop transition slides the text
 * away and raises TransitionEndEvent. Most handlers stay quiet while the multiplier popup is not
 * hidden, and the adrenaline bar reads CurrentState so it does not stack popups on this one.
 */
using System;
using UnityEngine;

public class BonusNotificationGUI : MonoBehaviour
{
	public BonusMultiplierGUI	BonusMultiplierGUI;
	
	public GUI3DTransition		PopTransition;	
	public GUI3DTransition		SlideTransition;
	public GUI3DText			BonusText;
	public Color				CommonColor = new Color(0.97f, 0.84f, 0.09f); //yellow
	public Color				MysteryBoxColor = new Color(1f, 1f, 0f); //yellow
	public Color				HurryUpColor = new Color(1f,0f,0f); //red
	public Color				GemColor = new Color(0f,1f,0f); //green
	
	public System.Action		TransitionEndEvent;
	
    public GUI3DTransition.States		CurrentState;
	
    public void Awake()
    {
		GUI3DLocalization.Instance.Load("BonusNotifications");
		GameEventDispatcher.AddListener("VehicleEquippedEvent", OnVehicleEquipped, false);		
		GameEventDispatcher.AddListener("gotluckybreak", OnLuckyBreak, false);
		GameEventDispatcher.AddListener("reaperspawn", OnReaperSpawn, false);
		GameEventDispatcher.AddListener("itemCollected", OnItemCollected, false);
		GameEventDispatcher.AddListener("shieldused", OnShieldSave, false);
		GameEventDispatcher.AddListener("safetyspringused", OnFallSave, false);
    }
	
	public void OnDestroy()
	{
		GameEventDispatcher.RemoveListener("VehicleEquippedEvent", OnVehicleEquipped);
		GameEventDispatcher.RemoveListener("gotluckybreak", OnLuckyBreak);
		GameEventDispatcher.RemoveListener("reaperspawn", OnReaperSpawn);
		GameEventDispatcher.RemoveListener("itemCollected", OnItemCollected);
		GameEventDispatcher.RemoveListener("shieldused", OnShieldSave);
		GameEventDispatcher.RemoveListener("safetyspringused", OnFallSave);
	}
	
	public void Show(string bonusText)
	{
		Show(bonusText, CommonColor);		
	}

	public void Show(string bonusText, Color color)
	{
		// The game mode can turn all notifications off, which also leaves CurrentState untouched.
		if(!GameModeManager.ShowBonusNotifications())
			return;
					
		// A random tilt of up to 10 degrees either way around the view axis makes each popup look
		// slightly different.
		transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-10f, 10f), Vector3.forward);
		
		BonusText.Text = bonusText;
		if (BonusText.renderer != null && BonusText.renderer.sharedMaterial != null)
		{
			// sharedMaterial is the material shared by the renderers, so the tint reaches every
			// renderer that uses it and stays until the next Show sets it again.
			BonusText.renderer.sharedMaterial.color = color;
		}
		
		// Both handlers are removed before one is re-added, so calling Show during a running popup
		// neither stacks subscriptions nor lets a leftover start handler fire on the new intro.
		PopTransition.TransitionEndEvent -= OnTransitionEnd;
		PopTransition.TransitionStartEvent -= OnTransitionStart;
		
		SlideTransition.Reset();
		
		PopTransition.TransitionEndEvent += OnTransitionEnd;
		PopTransition.StartIntroTransition();
		
		// The state is Intro rather than Hide, so the adrenaline bar and its near-miss popups hold
		// off while this popup is opening.
		CurrentState = GUI3DTransition.States.Intro;
	}
	
	public void OnDisable()
	{
		// Without this, disabling mid-popup would leave a non-Hide state that keeps the adrenaline
		// bar from redrawing on decay.
		CurrentState = GUI3DTransition.States.Hide;
	}
	
	public void Hide()
	{
		// Clearing both handlers keeps them from running for this outro; Hide performs the slide,
		// the callback and the state change itself.
		PopTransition.TransitionEndEvent -= OnTransitionEnd;
		PopTransition.TransitionStartEvent -= OnTransitionStart;
		
		PopTransition.StartOutroTransition();
		SlideTransition.StartIntroTransition();
		if (TransitionEndEvent != null)
		{
			TransitionEndEvent();
		}
		
		CurrentState = GUI3DTransition.States.Hide;
	}
	
	private void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
	{
		PopTransition.TransitionEndEvent -= OnTransitionEnd;
		// Subscribing to the start only now means the first transition start after the finished
		// intro triggers the slide-out and the Hide state.
		PopTransition.TransitionStartEvent += OnTransitionStart;
		
		CurrentState = GUI3DTransition.States.Show;
	}
	
	private	void	OnReaperSpawn(object sender, GameEvent e)
	{
		if (BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			// The reaper is the only event that uses HurryUpColor; handlers that call the
			// one-argument Show get CommonColor.
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.HurryUpCensorable, "!BAD TEXT!"), HurryUpColor);
		}
	}
	
	private void OnTransitionStart(GUI3DOnTransitionStartEvent evt)
	{
		PopTransition.TransitionStartEvent -= OnTransitionStart;
		
		SlideTransition.StartIntroTransition();
		if (TransitionEndEvent != null)
		{
			TransitionEndEvent();
		}
		
		CurrentState = GUI3DTransition.States.Hide;
	}
	
	private void OnLuckyBreak(object sender, GameEvent e)
	{
		if (BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.LargeBonus, "!BAD TEXT!"));
		}
	}
	
	private	void OnVehicleEquipped(object sender, GameEvent e)
	{
		if (BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			VehicleEquippedEvent vehicleEquippedEvent = e as VehicleEquippedEvent;
			// Equipping the same vehicle twice gives a repeat message, with separate text for the
			// jetpack.
			if (vehicleEquippedEvent.vehicleTypePrevious == vehicleEquippedEvent.vehicleType)
			{
				switch (vehicleEquippedEvent.vehicleType)
				{
				case VehicleType.Jetpack:
					Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.RepeatedJetpack, "!BAD TEXT!"));
					break;
				default:
					Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.RepeatedBonus, "!BAD TEXT!"));
					break;
				}		
				return;
			}
			
			// Vehicle types without a case show nothing.
			switch (vehicleEquippedEvent.vehicleType)
			{
			case VehicleType.Jetpack:
				Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.Jetpack, "!BAD TEXT!"));
				break;
			case VehicleType.Snowmobile:
				Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.Snowmobile, "!BAD TEXT!"));
				break;	
			case VehicleType.Snowball:
				Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.Monster, "!BAD TEXT!"));
				break;		
			case VehicleType.Bird:
				Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.Bird, "!BAD TEXT!"));
				break;			
			}
		}
	}
	
	private	void OnItemCollected(object sender, GameEvent e)
	{
		ItemCollectedEvent evt = e as ItemCollectedEvent;
		// Item pickups are not gated on the multiplier popup, unlike the other handlers; mystery
		// boxes use MysteryBoxColor and the other two items use GemColor.
		if (evt.item.itemType == ItemType.MysteryBox)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.MysteryBox, "!BAD TEXT!"), MysteryBoxColor);
		}
		else if (evt.item.itemType == ItemType.Buck)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.UltraRare, "!BAD TEXT!"), GemColor);
		}
		else if (evt.item.itemType == ItemType.Life)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.FairySave, "!BAD TEXT!"), GemColor);
		}
	}
	
	private	void OnShieldSave(object sender, GameEvent e)
	{
		if (BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.ShieldSave, "!BAD TEXT!"));
		}
	}
	
	private	void OnFallSave(object sender, GameEvent e)
	{
		if (BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.SafetySpringSave, "!BAD TEXT!"));
		}
	}
}
