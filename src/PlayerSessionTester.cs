/*
 * Draws a small panel with one Device Id box and two buttons that start and end a player session
 * through PlayerInfoManager.Instance. Session Start passes the typed id together with
 * onSessionStartRes, wrapped in GarvaRoRes, and that callback clears waitingData. Session End is
 * called with no callback. Both buttons set the waiting flag and record the start time, and a
 * "Waiting..." bar is drawn while the flag is set.
 */
using UnityEngine;
using System;

/// <summary>
/// Runs OnGUI in the editor too, as in the other test panels.
/// </summary>
[ExecuteInEditMode]
public class PlayerSessionTester : MonoBehaviour
{
  // Public members.
  public int boxPosX;
  public int boxPosY;

  // Private members.
  private string resultOp = String.Empty;

  private string devId = String.Empty;

  private DateTime startOperationTime;
  private TimeSpan operationTimeLen;
  private bool waitingData = false;
  //---------------------------------------------------------------------
  void OnGUI()
  {
    int innerLabelPosX = 10;
    int innerLabelPosY = 30;
    int deltaY = 22;

    // Make a background box
    GUI.BeginGroup(new Rect(boxPosX, boxPosY, 320, 220));
    GUI.Box(new Rect(0, 0, 320, 220), String.Empty);

    // Title text is the same as the player info panel's title.
    GUI.Label(new Rect(10, 10, 280, 22), "Player Info");

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Device Id");
    innerLabelPosY += deltaY;
    devId = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), devId);
    innerLabelPosY += deltaY;
    // The cursor starts at 30: label at 30, box at 52, then two 22 px steps give 96. Session Start
    // therefore spans 96 to 136 and Session End spans 146 to 186, inside the 220-high box.
    innerLabelPosY += deltaY;


    if (GUI.Button(new Rect(10, innerLabelPosY, 285, 40), "Session Start"))
    {
      waitingData = true;
      startOperationTime = DateTime.Now;
      // The typed device id is passed as is, even when empty. The wrapped callback is the path
      // that clears waitingData for this button.
      PlayerInfoManager.Instance.PlayerSessionStart(devId, new GarvaRoRes(onSessionStartRes));
    }

    if (GUI.Button(new Rect(10, innerLabelPosY+50, 285, 40), "Session End"))
    {
      waitingData = true;
      startOperationTime = DateTime.Now;
      // No callback is passed here.
      PlayerInfoManager.Instance.PlayerSessionEnd();
    }

    GUI.EndGroup();

    if (waitingData)
    {
      GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
    }
  }
  //---------------------------------------------------------------------
  private void onPlayerInfoRes(bool res, string str)
  {
    waitingData = false;
  }
  //---------------------------------------------------------------------
  private void onSessionStartRes(bool res, string str)
  {
    waitingData = false;
  }
  //---------------------------------------------------------------------
  private void onSessionEndRes(bool res, string str)
  {
    waitingData = false;
  }
  //---------------------------------------------------------------------
}
