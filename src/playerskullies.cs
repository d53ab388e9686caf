/*
 * Shows the player's soft or hard cash, chosen by Type, in a text label formatted by StringUtil.
 * It writes the current amount on enable and then follows the matching change event until
 * disabled.
 */
using UnityEngine;

public class PlayerSkullies : MonoBehaviour 
{
    public enum CashType
    {
        Soft,
        Hard
    }

	public GUI3DText Text;   

    public CashType Type = CashType.Soft;
	
	private void OnEnable()
	{               
		if(Text == null)
		{
			Text = GetComponent<GUI3DText>();
		}

        if(GameDataBase<GameData>.Instance != null)
        {
			if(Type == CashType.Soft)
			{
				Text.Text = StringUtil.FormatNumbers(GameDataBase<GameData>.Instance.PlayerSoftCash);
				GameDataBase<GameData>.Instance.PlayerSoftCashChangeEvent += OnPlayerMoneyChange;
			}
			else
			{
				Text.Text = StringUtil.FormatNumbers(GameDataBase<GameData>.Instance.PlayerHardCash);
				GameDataBase<GameData>.Instance.PlayerHardCashChangeEvent += OnPlayerMoneyChange;
			}       
        }
	}

    private void OnDisable()
    {
    	if(GameDataBase<GameData>.Instance != null)
        {
			// Type must not change while enabled, since the handler removed here is picked by the
			// current Type.
			if(Type == CashType.Soft)
			{
				GameDataBase<GameData>.Instance.PlayerSoftCashChangeEvent -= OnPlayerMoneyChange;
			}
			else
			{
				GameDataBase<GameData>.Instance.PlayerHardCashChangeEvent -= OnPlayerMoneyChange;
			}
        }
    }

    private void OnPlayerMoneyChange(int money)
    {
        Text.Text = StringUtil.FormatNumbers(money);
    }
}
