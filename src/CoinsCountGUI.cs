/*
 * Shows the run's coin count, split into a total that excludes the current combo and a "+N" combo
 * popup. Both values are read each frame from the avatar's flags and redrawn only when either
 * changes.
 */
using UnityEngine;

public class CoinsCountGUI : MonoBehaviour
{
	public GUI3DTransition CollectedCoinsTransition;
	public GUI3DText CollectedCoinsText;
	public GUI3DText TotalCoinsText;
	
	public	GUI3DTransition	CoinsGuiTransition;
	
	public void Awake()
	{					
		TotalCoinsText.Number = 0;
		
		if (GameModeManager.ShowScore())
			Show();
		else
			Hide();
	}
	
	int						lastCoins;	
	int						lastCoinsCombo;
	AvatarFlags				avatarFlags;
	
	public void Update()
	{	
		// The avatar flags are fetched again each frame until they exist, and nothing is drawn
		// until then.
		if(!avatarFlags)
			avatarFlags = CharHelper.GetAvatarFlags();
		
		if(!avatarFlags)
			return;
	
		if (!GameModeManager.ShowScore())
		{
			Hide();
			return;
		}
		
		int coinsCount = avatarFlags.collectedCoins;
		int coinsComboCount = avatarFlags.collectedCoinsCombo;
		
		if (coinsCount != lastCoins || coinsComboCount != lastCoinsCombo)
		{
			// For example, 120 coins collected with 15 in the combo shows 105 in the total and
			// "+15" in the popup; a combo of 0 plays the popup's outro.
			TotalCoinsText.Number = coinsCount - coinsComboCount;
			if (coinsComboCount == 0)
			{
				if (CollectedCoinsTransition != null && CollectedCoinsTransition.CurrentState != GUI3DTransition.States.Hide)
				{
					CollectedCoinsTransition.StartOutroTransition();
				}
			}
			else
			{
				if (CollectedCoinsTransition != null && CollectedCoinsTransition.CurrentState != GUI3DTransition.States.Show && CollectedCoinsTransition.CurrentState != GUI3DTransition.States.Intro)
				{
					CollectedCoinsTransition.StartIntroTransition();
				}
				if (CollectedCoinsText != null)
				{
					CollectedCoinsText.Text = "+" + coinsComboCount.ToString();
				}
			}
			lastCoins = coinsCount;
			lastCoinsCombo = coinsComboCount;
		}
	}
	
	public void Show()
	{
		// Showing also requires ShowSkullies, while Update hides on ShowScore alone.
		if(GameModeManager.ShowSkullies())
			CoinsGuiTransition.StartIntroTransition();
	}
	
	public void Hide()
	{
		CoinsGuiTransition.StartOutroTransition();
	}
}
