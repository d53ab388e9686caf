/*
 * Test panel for adding leaderboard scores. OnGUI draws an 800 by 120 box whose content follows
 * mode, which Start sets to ADD_SCORE, and then a full-width waiting bar at the screen bottom
 * while waitingData is true. The form binds three text fields to userId, lbId and score.
 * onLeadboardAddScoreRes clears the waiting flag, stores the elapsed time since
 * startOperationTime, and sets resultOp to Ok or to an error text built from the reply.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SolnoLioAddScoreTester : MonoBehaviour
{
	public int boxPosX;
	public int boxPosY;

	private enum Mode
	{
		ADD_SCORE
	};
	
	private Mode mode;

	private System.DateTime startOperationTime;
	private System.TimeSpan operationTimeLen;
	private bool waitingData;

	System.DateTime date = new System.DateTime();
	private string userId = string.Empty;
	private string lbId = string.Empty;
	private string score = string.Empty;
	private string resultOp = string.Empty;

	bool addingLeadboard = false;
	bool queryingLeadboard = false;
	
	void Start()
	{
		mode = Mode.ADD_SCORE;
	}

	void OnGUI()
	{
		GUI.BeginGroup(new Rect(boxPosX, boxPosY, 800,120));

		GUI.Box(new Rect(0,0,800,120), "");
		GUI.Label(new Rect(10, 10, 280, 22), "Leaderboard Type Manager");

		switch (mode)
		{
		case Mode.ADD_SCORE:
			ShowAddScoreGUI();
			break;
		}

		GUI.EndGroup();

		// The waiting bar is drawn after EndGroup, so its rectangle is in screen coordinates and
		// not offset by boxPosX and boxPosY.
		if (waitingData)
		{
			GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
		}
	}

	private void ShowAddScoreGUI()
	{
		int offset_y = 40;

		GUI.Label(new Rect(10, offset_y, 290, 22), "User Id");
		// GUI.TextField returns the edited text, so assigning it back to the field each frame is
		// what keeps typed input.
		userId = GUI.TextField(new Rect(10, offset_y + 22, 200, 22), userId);

		GUI.Label(new Rect(220, offset_y, 290, 22), "Leaderboard Id");
		lbId = GUI.TextField(new Rect(220, offset_y + 22, 200, 22), lbId);

		GUI.Label(new Rect(430, offset_y, 290, 22), "Score");
		score = GUI.TextField(new Rect(430, offset_y + 22, 200, 22), score);

		if (GUI.Button(new Rect(640, offset_y - 20, 120, 40), "Add Score"))
		{
		}
		
		if (GUI.Button(new Rect(640, offset_y + 30, 120, 40), "Add Score Offline"))
		{
		}
	}

	private void onLeadboardAddScoreRes(bool res, string resStr)
	{
		waitingData = false;
		operationTimeLen = System.DateTime.Now - startOperationTime;
		
		if (res)
		{
			resultOp = "Ok";
		}
		else
		{
			resultOp = string.Format("Error. Desc: {0}", resStr);
		}
	}
}
