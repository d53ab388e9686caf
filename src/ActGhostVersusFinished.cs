/*
 * Finish state for a ghost in a versus race. Entry logs the ghost's name and records the finish in
 * its flags. In a reply match it then sets the race time from the sender's end time in the match
 * data. Update keeps moving the ghost on the floor or in the air.
 */
using UnityEngine;


using Com.Playnomics.Android;

public class ActGhostVersusFinished : IAction
{
	public ActGhostVersusFinished(Avatar avatar) : base(avatar, ActionCode.VERSUS_FINISHED){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		Debug.Log("GHOST FINISHED VERSUS: " + avatar.gameObject.name);
		avatar.flags.VersusEndHit();
		
		if (GameModeManager.GetMode() == GameMode.VersusMultiplayerReplyMatch)
		{
			// Milliseconds to seconds: 61500 becomes 61.5. This runs after VersusEndHit, so this
			// is the value left in the flag.
			avatar.flags.versusEndHitRaceTime = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusMultiplayer.matchData.senderEndTimeMs / 1000f;
		}
	}
	
	public override void GetOut()
	{
		
	}
	
	public override void Update (float dt)
	{
		if(physics.IsOnFloor())
		{
			physics.MoveAvatarOnFloor(dt);
		}
		else
		{
			physics.MoveAvatarOnAir(dt);
		}
	}
}
