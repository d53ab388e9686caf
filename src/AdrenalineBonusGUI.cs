/*
 * Drives the adrenaline meter from the avatar's near-miss, speed and bonus events, mirroring level
 * and adrenaline into a multiplier label and progress bar and popping bonus notifications.
 * lastLevel and lastAdrenaline hold the values last drawn, so ProcessAdrenalineProgressBar redraws
 * only on change, and a respawn zeroes them. Update hides the bar when adrenaline runs out and
 * redraws on decay. On standard GUI quality it also animates a rotation shake after speed events
 * and a scale pulse after the other events.
 */
using UnityEngine;

public class AdrenalineBonusGUI : MonoBehaviour
{
	public	AnimationCurve	turbulenceCurve;
	public	GUI3DObject		barContainer;
	public	AnimationCurve	scaleAnimationCurve;
	
	public	float	turbulenceLength = 3;
	public	float	turbulenceMagnitude = 10;
	
	public	float	scaleAnimationLength = 0.5f;
	public	float	scaleAnimationMultiplier = 0.5f;
	
	/// <summary>
	/// Minimum seconds between notifications started by near-miss or bonus events; both handlers
	/// share nearMissLastTime.
	/// </summary>
	public	float	NearMissFrequencyTime = 5;
	
	public BonusMultiplierGUI	BonusMultiplierGUI;
	public GUI3DText			MultiplierText;
	public GUI3DProgressBar		progressBar;
	public BonusNotificationGUI	BonusNotificationPopup;
	
	private	int		lastLevel;
	private	int		lastAdrenaline;
	private	int		level;
	private	int		adrenaline;
	
	private GUI3DTransition		transition;
	private PlayerAvatarAdrenaline	playerAdrenaline;
	
	private	float	nearMissLastTime;
	
	private	bool	turbulence;
	private	float	turbulenceCounter;
	
	private	bool	scaleAnimation;
	private	float	scaleAnimationCounter;

	public void Awake()
	{
		lastLevel = 0;
		lastAdrenaline = 0;
		transition = GetComponent<GUI3DTransition>();
		if (MultiplierText != null)
		{
			MultiplierText.Text = string.Format("x{0}", 1);
		}	
		GameEventDispatcher.AddListener("PlayerRespawn", OnPlayerRespawn, false);
	}

	public void Start()
	{
		if (CharHelper.Available)
		{
			playerAdrenaline = CharHelper.GetAvatar().adrenaline;
			playerAdrenaline.NearMissEvent += OnNearMiss;
			playerAdrenaline.SpeedEvent += OnSpeed;
			playerAdrenaline.BonusEvent += OnBonus;
		}
	}
	public void OnDestroy()
	{
		if (playerAdrenaline)
		{
			playerAdrenaline.NearMissEvent -= OnNearMiss;
			playerAdrenaline.SpeedEvent -= OnSpeed;
			playerAdrenaline.BonusEvent -= OnBonus;
		}
		GameEventDispatcher.RemoveListener("PlayerRespawn", OnPlayerRespawn);
	}
	
	void OnPlayerRespawn(object sender, GameEvent e)
	{
		// Zeroing the last drawn values makes the next event count as a change, so the bar is
		// redrawn from scratch.
		lastAdrenaline = 0;
		lastLevel = 0;
		transition.StopTransition();
	}
	
	public void Update()
	{
		if (!playerAdrenaline)
		{
			return;
		}
		
		level = playerAdrenaline.GetLevel();
		adrenaline = playerAdrenaline.GetAdrenaline();
		
		// At level 1 or below with zero adrenaline, the bar is hidden and zeroed so that a later
		// Show starts from empty.
		if (level <= 1 && adrenaline == 0 && transition.CurrentState == GUI3DTransition.States.Show)
		{
			Hide();
			progressBar.Progress = 0;
		}
		else if (level < lastLevel || adrenaline < lastAdrenaline)
		{					
			// Falling values are only redrawn while the notification popup is hidden; otherwise
			// the drop is drawn on a later frame or event.
			if (BonusNotificationPopup.CurrentState == GUI3DTransition.States.Hide)
			{
				ProcessAdrenalineProgressBar();
			}
		}

		// Both counters only run on standard GUI quality while the bar is shown, so in any other
		// case the effects pause where they are.
		if (QualityManager.GetGUIQuality() == Quality.STANDARD && barContainer && transition.CurrentState == GUI3DTransition.States.Show)
		{
			turbulenceCounter -= Time.deltaTime;
			scaleAnimationCounter -= Time.deltaTime;
			
			if (turbulenceCounter <= 0)
			{
				turbulence = false;
				turbulenceCounter = 0;	
				barContainer.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
			
			if (turbulence)
			{
				// The fade factor drops linearly from 1 to 0 over turbulenceLength, and
				// Time.time*3 cycles the curve three times a second. With length 3, magnitude 10
				// and 1.5 s left, the tilt is the curve value times 5 degrees.
				float turbulenceCoef = Mathf.Clamp01(turbulenceCounter / turbulenceLength);
				float currentTurbulence = turbulenceCurve.Evaluate(Mathf.Repeat(Time.time*3, 1)) * turbulenceMagnitude * turbulenceCoef;
				barContainer.transform.localRotation = Quaternion.Euler(Vector3.forward * currentTurbulence);
			}
			
			if (scaleAnimation && scaleAnimationCounter <= 0)
			{
				scaleAnimationCounter = 0;
				barContainer.transform.localScale = Vector3.one;
				scaleAnimation = false;
			}
			else if(scaleAnimation)
			{
				// The coefficient runs from 1 down to 0, so the curve is read backwards; a curve
				// value of 1 with the default multiplier 0.5 gives a scale of 1.5.
				float animationCoef = Mathf.Clamp01(scaleAnimationCounter / scaleAnimationLength);
				float currentScale = 1f + scaleAnimationCurve.Evaluate(animationCoef) * scaleAnimationMultiplier;
				barContainer.transform.localScale = Vector3.one * currentScale;
			}
		}
	}
	
	protected void StartScaleAnimation()
	{
		if (transition.CurrentState == GUI3DTransition.States.Show)
		{
			scaleAnimation = true;
			scaleAnimationCounter = scaleAnimationLength;
		}
	}
	
	void OnNearMiss(float adrenaline)
	{	
		if (!playerAdrenaline)
		{
			return;
		}
		
		StartScaleAnimation();
		
		level = playerAdrenaline.GetLevel();
		this.adrenaline = playerAdrenaline.GetAdrenaline();
		
		if (transition.CurrentState == GUI3DTransition.States.Hide || transition.CurrentState == GUI3DTransition.States.Outro)
		{
			Show();
			progressBar.Progress = 0;
		}

		ProcessAdrenalineProgressBar();
		
		// ProcessAdrenalineProgressBar has just set lastLevel to level, so here the time gap and
		// the hidden multiplier popup decide whether a notification shows.
		if ((Time.time - nearMissLastTime) >= NearMissFrequencyTime && lastLevel == level && BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{	
			nearMissLastTime = Time.time;
			BonusNotificationPopup.Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.SoCloseCensorable, string.Empty));
		}
		
	}
	
	
	void OnBonus(float adrenaline)
	{	
		if (!playerAdrenaline)
		{
			return;
		}
		
		StartScaleAnimation();
		
		level = playerAdrenaline.GetLevel();
		this.adrenaline = playerAdrenaline.GetAdrenaline();
		
		if (transition.CurrentState == GUI3DTransition.States.Hide || transition.CurrentState == GUI3DTransition.States.Outro)
		{
			Show();
			progressBar.Progress = 0;
		}
		
		ProcessAdrenalineProgressBar();
		
		if ((Time.time - nearMissLastTime) >= NearMissFrequencyTime && lastLevel == level && BonusMultiplierGUI.CurrentState == GUI3DTransition.States.Hide)
		{
			nearMissLastTime = Time.time;
			BonusNotificationPopup.Show(GUI3DLocalization.Instance.GetText("BonusNotifications", (int)BonusNotifications.BonusCensorable, string.Empty));
		}
		
	}
	
	void OnSpeed(float adrenaline)
	{
		if (!playerAdrenaline)
		{
			return;
		}

		turbulenceCounter = turbulenceLength;
		turbulence = true;
		
		// The speed value must exceed 2, and unlike the other handlers, this one reopens the bar
		// only from Hide and not during its outro.
		if (BonusNotificationPopup.CurrentState == GUI3DTransition.States.Hide && adrenaline > 2)
		{
			level = playerAdrenaline.GetLevel();
			this.adrenaline = playerAdrenaline.GetAdrenaline();
			
			if (transition.CurrentState == GUI3DTransition.States.Hide)
			{
				Show();
				progressBar.Progress = 0;
			}
			
			ProcessAdrenalineProgressBar();
		}
	}
	
	private void ProcessAdrenalineProgressBar()
	{
		if (!playerAdrenaline)
		{
			return;
		}
		
		if (level != lastLevel || adrenaline != lastAdrenaline)
		{	
			if (MultiplierText != null && level != lastLevel)
			{
				MultiplierText.Text = string.Format("x{0}", level);
			}
			
			// A jump of more than 5 since the last drawn value, such as from 10 to 18, blinks the
			// bar green.
			if (adrenaline - lastAdrenaline > 5)
			{
				progressBar.BlinkToColor(Color.green);
			}
			
			if(progressBar != null)
			{
				// Easing is used only for a rise within the same level while no ease is running;
				// level changes, drops and rises during an ease snap straight to the value.
				if (lastLevel == level && adrenaline > lastAdrenaline && !progressBar.Easing)
				{
					progressBar.ProgressWithEasing = adrenaline;	
				}
				else
				{
					progressBar.Progress = adrenaline;
				}
			}
			
			lastLevel = level;
			lastAdrenaline = adrenaline;
		}
	}

	public void Show()
	{
		// The game mode can keep the bar hidden, while Hide has no such check.
		if(GameModeManager.ShowAdrenalineBar())
			transition.StartIntroTransition();
	}
	
	public void Hide()
	{
		transition.StartOutroTransition();
	}
}
