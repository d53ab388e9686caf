/*
 * Shows the versus reward when a versus is active, using reward1 for the first win and reward2
 * otherwise. It moves on to the next race on every Fire1 press.
 */
using UnityEngine;

public class VersusReward : MonoBehaviour
{
	public RewardGUI reward;
	
	public void OnEnable()
	{
		if (VersusManager.Instance.IsVersusActive)
		{
			VersusRewardData rewardData;
			
			if (VersusManager.Instance.CurrentVersusWonFirstTime)
			{
				rewardData = VersusManager.Instance.CurrentVersus.reward1;
			}
			else
			{
				rewardData = VersusManager.Instance.CurrentVersus.reward2;
			}
			
			reward.ShowReward(rewardData.rewardType, rewardData.itemId, rewardData.amount);
		}
	}

	public void Update()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			GUI3DManager.Instance.ExecuteTransition("GoPlayNext");
		}
	}
}
