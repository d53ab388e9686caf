/*
 * Draws an immediate-mode test panel that collects a user id, alias, leaderboard id and score, and
 * sends them to LeaderboardManager.ReportScore with the BIGGEST_SCORE override. OnGUI redraws the
 * panel every frame. The button handler raises waitingData and records the start time.
 * onLeadboardAddScoreRes runs when the manager answers: it clears the flag, measures the elapsed
 * time and stores the outcome text.
 */
using UnityEngine;
using System;

/// <summary>
/// This class test all the leaderboards managers functions.
/// </summary>
[ExecuteInEditMode]
public class LeaderboardTester : MonoBehaviour
{
    /// <summary>
    /// Only one panel exists, so the switch in OnGUI always shows the add-score form.
    /// </summary>
    private enum Mode
    {
        ADD_SCORE
    };

    /// <summary>
    /// Top-left corner of the panel in screen pixels; the panel is a fixed 800 by 120 group placed
    /// here.
    /// </summary>
    public int boxPosX;
    public int boxPosY;

    private Mode mode;
    private DateTime startOperationTime;
    private TimeSpan operationTimeLen;
    private bool waitingData = false;
    private DateTime date;
    private bool addingLeadboard;
    private bool queryingLeadboard;

    //Add score vars
    private string userId = string.Empty;
    private string playerAlias = string.Empty; 
    private string lbId = string.Empty;
    private string score = string.Empty;
    private string resultOp = string.Empty;
    
    #region - Unity Events -
    
    void Start()
    {
        mode = Mode.ADD_SCORE;
    }
    
    void OnGUI()
    {
        GUI.BeginGroup(new Rect(boxPosX, boxPosY, 800, 120));
        GUI.Box(new Rect(0, 0, 800, 120), string.Empty);
        GUI.Label(new Rect(10, 10, 280, 22), "Leaderboard Type Manager");

        switch (mode)
        {
            case Mode.ADD_SCORE:
                ShowAddScoreGUI();
                break;
        }

        GUI.EndGroup();

        // The waiting bar is drawn after EndGroup, so it is placed against the whole screen, 32
        // pixels above the bottom edge, not inside the panel.
        if (waitingData)
            GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
    }
    
    #endregion

    #region - Private Methods -
    
    void ShowAddScoreGUI()
    {
        int boxY = 40;
        GUI.Label(new Rect(10, boxY, 120, 22), "User Id");
        userId = GUI.TextField(new Rect(10, boxY + 22, 120, 22), userId);
        GUI.Label(new Rect(140, boxY, 120, 22), "Player Alias");
        playerAlias = GUI.TextField(new Rect(140, boxY + 22, 120, 22), playerAlias);
        GUI.Label(new Rect(270, boxY, 150, 22), "Leaderboard Id");
        lbId = GUI.TextField(new Rect(270, boxY + 22, 150, 22), lbId);
        GUI.Label(new Rect(450, boxY, 290, 22), "Score");
        score = GUI.TextField(new Rect(430, boxY + 22, 200, 22), score);

        if (GUI.Button(new Rect(640, boxY + 10, 120, 40), "Add Score"))
        {
            waitingData = true;
            startOperationTime = DateTime.Now;
            addingLeadboard = true;
            int sv;
            
            // An empty field sends a score of 0. Text that is not an integer is rejected, the
            // waiting flag is cleared, and ReportScore is not called.
            if (score == string.Empty)
                sv = 0;
            else if (!int.TryParse(score, out sv))
            {
                waitingData = false;
                return;
            }

            LeaderboardManager.Instance.ReportScore(userId, playerAlias, lbId, sv, ScoreOverride.BIGGEST_SCORE,
                                                    new GarvaRoRes(onLeadboardAddScoreRes));
        }
    }
    
    /// <summary>
    /// Has the GarvaRoRes signature used for ReportScore. operationTimeLen is the wall-clock time
    /// from the button press to this call.
    /// </summary>
    void onLeadboardAddScoreRes(bool res, string resStr)
    {
        waitingData = false;
        operationTimeLen = DateTime.Now - startOperationTime;

        if (res)
        {
            resultOp = "Ok";
        }
        else
        {
            resultOp = string.Format("Error. Desc: {0}", resStr);
        }
    }

    #endregion
}
