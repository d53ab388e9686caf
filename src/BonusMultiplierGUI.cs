/*
 * Watches the avatar's adrenaline level through its three events and calls Show with the new level
 * whenever it rises to 2 or more. Its public CurrentState is read by the adrenaline bar and the
 * bonus notifications to hold back their own popups. The two transition handlers form a handshake:
 * when the pop intro ends, the state becomes Show and the code waits for the next transition
 * start. That start begins the slide, raises TransitionEndEvent and returns the state to Hide.
 */
using UnityEngine;

public class BonusMultiplierGUI : MonoBehaviour
{
	public BonusNotificationGUI	BonusNotification;
	
	public GUI3DTransition		PopTransition;
	public GUI3DTransition		SlideTransition;
	public GUI3DText			BonusText;
	
	public System.Action		TransitionEndEvent;
	
	public float				CoolDownTimer = 1;
	
	public	GUI3DTransition.States		CurrentState;
	
	private	PlayerAvatarAdrenaline	playerAdrenaline;
	
	private	int		lastLevel;
	private	float	time;
	
	private void Awake()
	{	
	}
	
	private void Start()
	{
		if (CharHelper.Available)
		{
			playerAdrenaline = CharHelper.GetAvatar().adrenaline;
			playerAdrenaline.NearMissEvent += OnNearMiss;
			playerAdrenaline.SpeedEvent += OnSpeed;
			playerAdrenaline.BonusEvent += OnBonus;
		}
	}
	
	private void OnDestroy()
	{
		if (playerAdrenaline)
		{
			playerAdrenaline.NearMissEvent -= OnNearMiss;
			playerAdrenaline.SpeedEvent -= OnSpeed;
			playerAdrenaline.BonusEvent -= OnBonus;
		}
	}
	
	public void Show(string bonusText)
	{
	}
	
	private void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
	{
		PopTransition.TransitionEndEvent -= OnTransitionEnd;
		PopTransition.TransitionStartEvent += OnTransitionStart;
		
		CurrentState = GUI3DTransition.States.Show;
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
	
	private void OnNearMiss(float adrenaline)
	{
		if (!playerAdrenaline)
		{
			return;
		}
		
		int level = playerAdrenaline.GetLevel();
		// Drops are only recorded, so a sequence of 3, 2, 3 shows the multiplier again on the
		// second rise; the first comparison is against the default of 0.
		if (lastLevel != level)
		{
			if (level >= 2 && level > lastLevel)
			{
				Show(level.ToString());
			}	
			lastLevel = level;
		}
	}
	
	private void OnBonus(float adrenaline)
	{
		if (!playerAdrenaline)
		{
			return;
		}
		
		int level = playerAdrenaline.GetLevel();
		if (lastLevel != level)
		{
			if (level >= 2 && level > lastLevel)
			{
				Show(level.ToString());
			}	
			lastLevel = level;
		}
	}
	
	private void OnSpeed(float adrenaline)
	{
		if (!playerAdrenaline)
		{
			return;
		}
		
		int level = playerAdrenaline.GetLevel();
		if (lastLevel != level)
		{
			if (level >= 2 && level > lastLevel)
			{
				Show(level.ToString());
			}	
			lastLevel = level;
		}
	}
}
