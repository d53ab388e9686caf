/*
 * Provides an IMGUI panel for creating leaderboard definitions and listing existing ones through
 * LeaderboardTypeManager. A Mode value picks which form OnGUI draws each frame, and the START
 * buttons switch to ADD or send a List request and switch to LIST. The addingLeadboard and
 * queryingLeadboard flags decide whether a form shows its inputs or its result, and waitingData
 * drives the on-screen waiting bar. The two callbacks run when the manager answers: they clear
 * waitingData and store either a result string or the returned list, which the next OnGUI pass
 * displays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Validate the Leaderboard manager.
/// </summary>
[ExecuteInEditMode]
public class LeaderboardTypeTester : MonoBehaviour 
{
    /// <summary>
    /// REMOVE has a case in OnGUI but draws nothing beyond the title, and no button here selects
    /// it.
    /// </summary>
    enum Mode 
    {
        START,
        ADD,
        REMOVE,
        LIST
    };

    public int boxPosX;
    public int boxPosY;

    private Mode mode;
    private DateTime startOperationTime;    
    /// <summary>
    /// Set when a request is sent and cleared only by a callback. While it is true, ShowAddGUI
    /// hides its result and Close button.
    /// </summary>
    private bool waitingData = false;
    private bool lowToHigh = false;
    private bool addingLeadboard;
    private bool queryingLeadboard;
    /// <summary>
    /// Definitions returned by the last successful List call. It stays null until then and keeps
    /// the old list when a later call fails.
    /// </summary>
    private List<LeaderboardType> lbts;
    
    //Add vars
    private string id = string.Empty;
    private string name = string.Empty;
    private string minScore = string.Empty;
    private string maxScore = string.Empty;
    private string resultOp = string.Empty;
    
    #region - Unity Events -
    
    void Start()
    {
        mode = Mode.START;
    }

    void OnGUI()
    {
        // BeginGroup clips everything drawn until EndGroup to this 800 by 600 area and makes child
        // rectangles relative to its corner.
        GUI.BeginGroup(new Rect(boxPosX, boxPosY, 800, 600));
        GUI.Box(new Rect(0, 0, 800, 600), string.Empty);
        GUI.Label(new Rect( 10, 10, 280, 22), "Leaderboard Type Manager");
        switch (mode)
        {
            case Mode.START:
                ShowStartGUI();
                break;
            case Mode.ADD:
                ShowAddGUI();
                break;
            case Mode.REMOVE:
                break;
            case Mode.LIST:
                ShowListGUI();
                break;    
        }
        GUI.EndGroup();
        
        if (waitingData)
            GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
    }
    
    #endregion

    #region - Private Methods -
    
    void ShowStartGUI()
    {
        if (GUI.Button(new Rect(10, 40, 190, 40), "Add Leaderboard"))
        {
            mode = Mode.ADD;
        }
        // Sends the list request at once and enters LIST with queryingLeadboard already true, so
        // ShowListGUI shows the table rather than its own fetch button.
        if (GUI.Button(new Rect(205, 40, 190, 40), "List Leaderboards"))
        {
            waitingData = true;
            startOperationTime = DateTime.Now;                
            LeaderboardTypeManager.Instance.List(new GarvaRoLeaderboardTypeListRes(onLeadboardTypeListRes));
            queryingLeadboard = true;
            mode = Mode.LIST;
        }
        
        

    }
    
    /// <summary>
    /// Lays the form out from top to bottom, moving boxY down 22 pixels after each label and 30
    /// after each field or toggle. Starting at 40, this puts the Save row at y 278.
    /// </summary>
    void ShowAddGUI()
    {
        int boxY = 40;
        GUI.Label(new Rect(10, boxY, 290, 22), "Id");
        boxY += 22;
        id = GUI.TextField(new Rect(10, boxY, 290, 22), id);
        GUI.Label(new Rect(320, boxY, 290, 22), "Id of the leaderboard (String)");
        boxY += 30;
        
        GUI.Label(new Rect(10, boxY, 290, 22), "Name");
        boxY += 22;
        name = GUI.TextField(new Rect(10, boxY, 290, 22), name);
        GUI.Label(new Rect(320, boxY, 290, 22), "Friendly name (String)");
        boxY += 30;
        
        lowToHigh = GUI.Toggle(new Rect(10, boxY, 100, 22), lowToHigh, "Low To High");
        GUI.Label(new Rect(320, boxY, 290, 22), "Leaderboard sort");
        boxY += 30;
        
        GUI.Label(new Rect(10, boxY, 290, 22), "Min Score");
        boxY += 22;
        minScore = GUI.TextField(new Rect(10, boxY, 290, 22), minScore);
        GUI.Label(new Rect(320, boxY, 290, 22), "Empty or -1 means no filter.");
        boxY += 30;
        
        GUI.Label(new Rect(10, boxY, 290, 22), "Max Score (-1 no filter)");
        boxY += 22;
        maxScore = GUI.TextField(new Rect(10, boxY, 290, 22), maxScore);
        GUI.Label(new Rect(320, boxY, 290, 22), "Empty or -1 means no filter.");
        boxY += 30;
        
        // addingLeadboard stays true from Save until Close, which switches the form to its result
        // view. Until the callback clears waitingData, this branch draws nothing.
        if (!addingLeadboard)
        {
            // Integer division gives a 285 pixel Save button at x 10 and a Cancel button of the
            // same width at x 305, leaving a 10 pixel gap.
            if (GUI.Button(new Rect(10, boxY, 580 / 2 - 5, 40), "Save"))
            {
                int minScoreInc;
                int maxScoreInc;

                // Empty bounds become int.MinValue and int.MaxValue. Any other text, including -1,
                // goes through Convert.ToInt32 unchanged, and non-integer text throws
                // FormatException before the form starts waiting, so it keeps its buttons.
                if (minScore != string.Empty)                    
                    minScoreInc = Convert.ToInt32(minScore);
                else                    
                    minScoreInc = int.MinValue;

                if (maxScore != string.Empty)                    
                    maxScoreInc = Convert.ToInt32(maxScore);
                else                    
                    maxScoreInc = int.MaxValue;

                waitingData = true;
                startOperationTime = DateTime.Now;
                addingLeadboard = true;
                LeaderboardTypeManager.Instance.Add(id, name, lowToHigh, minScoreInc, maxScoreInc,
                    new GarvaRoRes(onLeadboardTypeAddRes));
            }
        
        
            if (GUI.Button(new Rect(580 / 2 + 15, boxY, 580 / 2 - 5, 40), "Cancel"))
            {
                mode = Mode.START;
            }
        }
        else
        {
            if (!waitingData)
            {
                GUI.Label(new Rect(10, boxY, 590, 22), string.Format("Result: {0}", resultOp));
                boxY += 22;
                
                if (GUI.Button(new Rect(10, boxY, 580, 40), "Close"))
                {
                    // Resetting addingLeadboard here makes the next visit to ADD show the input
                    // fields again; the typed field texts are kept.
                    addingLeadboard = false;
                    mode = Mode.START;
                }
            }
        }
    }    
    
    void ShowListGUI()
    {
        int boxY = 40;
        if (!queryingLeadboard)
        {
            if (GUI.Button(new Rect(10, boxY, 580, 40), "Get All Leaderboards Defs"))
            {
                waitingData = true;
                startOperationTime = DateTime.Now;                
                LeaderboardTypeManager.Instance.List(new GarvaRoLeaderboardTypeListRes(onLeadboardTypeListRes));
                queryingLeadboard = true;
            }
        }
        else
        {
            //Show the leaderboards
            GUI.Label(new Rect(10, boxY, 120, 22), "Id");
            GUI.Label(new Rect(130, boxY, 120, 22), "Name");            
            GUI.Label(new Rect(260, boxY, 40, 22), "LtH");
            GUI.Label(new Rect(360, boxY, 70, 22), "Min Score");
            GUI.Label(new Rect(440, boxY, 70, 22), "Max Score");
            GUI.Label(new Rect(520, boxY, 100, 22), "Score Prefix");
            GUI.Label(new Rect(630, boxY, 100, 22), "Score Sufix");
            boxY += 22;
            // The header is drawn as soon as the request is sent, but rows appear only after
            // onLeadboardTypeListRes fills lbts. Rows start at y 62 and take 22 pixels each, so
            // with 22 rows the 40 pixel Close button ends at 586, inside the 600 pixel group. A
            // 23rd row pushes it past the clip edge.
            if (lbts != null)
            {
                for (int i = 0; i < lbts.Count; i++)
                {
                    LeaderboardType lbt = lbts[i];
                    GUI.Label(new Rect(10, boxY, 120, 22), lbt.id);
                    GUI.Label(new Rect(130, boxY, 120, 22), lbt.name);
                    GUI.Label(new Rect(260, boxY, 40, 22), lbt.lowToHigh.ToString());
                    GUI.Label(new Rect(360, boxY, 70, 22), lbt.minScore.ToString());
                    GUI.Label(new Rect(440, boxY, 70, 22), lbt.maxScore.ToString());
                    GUI.Label(new Rect(520, boxY, 100, 22), lbt.scorePrefix);
                    GUI.Label(new Rect(630, boxY, 100, 22), lbt.scoreSufix);
                    boxY += 22;
                }
            }
            
            if (GUI.Button(new Rect(10, boxY, 580, 40), "Close"))
            {
                queryingLeadboard = false;
                mode = Mode.START;
            }
        }
    }

    #endregion

    #region - GarvaRo Delegates -
    
    /// <summary>
    /// Has the GarvaRoRes signature. ShowAddGUI shows resultOp once this call has cleared
    /// waitingData.
    /// </summary>
    void onLeadboardTypeAddRes(bool res, string resStr)
    {
        waitingData = false;

        if (res)
        {
            resultOp = "Ok";
        }
        else
        {
            resultOp = string.Format("Error. Desc: {0}", resStr);
        }
    }
    
    /// <summary>
    /// A failed call keeps the previous lbts and only sets resultOp, which ShowListGUI does not
    /// display, so the table keeps its last contents.
    /// </summary>
    void onLeadboardTypeListRes(bool res, List<LeaderboardType> lbt)
    {
        waitingData = false;
        
        if (res)
        {
            lbts = lbt;
            resultOp = "Ok";
        }
        else
        {
            resultOp = string.Format("Error.");
        }
    }

    #endregion
}
