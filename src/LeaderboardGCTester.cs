/*
 * Test panel for leaderboard actions: OnGUI draws an 800 by 600 box at the inspector-set position
 * with four buttons, and onGetScoreResult writes the outcome of a score fetch to the log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnGUI draw in the editor even outside play mode.
/// </summary>
[ExecuteInEditMode]
public class LeaderboardGCTester : MonoBehaviour
{
	public int boxPosX;
	public int boxPosY;

	void OnGUI()
	{
		GUI.BeginGroup(new Rect(boxPosX, boxPosY, 800, 600));

		GUI.Box(new Rect(0,0,800,600), "");
		GUI.Label(new Rect(10, 10, 280, 22), "Game Center Tester");

		//      x  y  w   h
		if (GUI.Button(new Rect(10, 30,  400, 120), "Login"))
		{
		}
		if (GUI.Button(new Rect(10, 180, 400, 120), "Show Leaderboards"))
		{
		}
		if (GUI.Button(new Rect(10, 360, 290, 120), "Get Leaderboards"))
		{
		}
		if (GUI.Button(new Rect(310, 360, 290, 120), "Get Leaderboards Friends"))
		{
		}
		GUI.EndGroup();
	}

	private void onGetScoreResult(List<GameLeaderboard> lb, bool finishOk, string err)
	{
		if (finishOk)
		{
			// A successful result with a null list logs and returns before the count check, so the
			// loop never sees null.
			if (lb == null)
			{
				Debug.Log("lb is null");
				return;
			}
			if (lb.Count == 0)
			{
				Debug.Log("lb.Count is zero");
			}

			for (int i = 0; i < lb.Count; i++)
			{

			}
		}
		else
		{
			Debug.Log("finishOK is false");
		}
	}
}
