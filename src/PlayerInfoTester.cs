/*
 * Draws a fixed-size panel of labeled text boxes for player details and keeps the typed text in
 * private fields between frames. Each GUI pass reads every box back into its field and moves a
 * layout cursor down the panel. The Add Info button sets waitingData and records the start time.
 * While waitingData is true, a full-width "Waiting..." bar is drawn at the bottom of the screen
 * until onPlayerInfoRes clears the flag.
 */
using UnityEngine;
using System;

/// <summary>
/// ExecuteInEditMode makes OnGUI run in the editor as well, so the panel can be seen without
/// entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class PlayerInfoTester : MonoBehaviour
{
  // Public members.
  public int boxPosX;
  /// <summary>
  /// Top-left corner of the panel in screen pixels; every control below is placed relative to it
  /// through BeginGroup.
  /// </summary>
  public int boxPosY;

  // Private members.
  private string resultOp = String.Empty;

  /// <summary>
  /// Each field holds the current text of its box and is reassigned from GUI.TextField on every
  /// pass, which is how edits survive between frames.
  /// </summary>
  private string playerId = String.Empty;
  private string playerName = String.Empty;
  private string playerUserName = String.Empty;
  /// <summary>
  /// Kept as raw text; nothing here parses it as a bool or a date.
  /// </summary>
  private string isMaleStr = String.Empty;
  private string birthdateStr = String.Empty;
  private string email = String.Empty;
  private string location = String.Empty;
  private string locId = String.Empty;

  private DateTime startOperationTime;
  private TimeSpan operationTimeLen;
  private bool waitingData = false;
  //---------------------------------------------------------------------
  void OnGUI()
  {
    // Layout cursor: each label and text box pair moves it down 22 px twice, so field k (from 0)
    // has its label at 30+44k and its box at 52+44k.
    int innerLabelPosX = 10;
    int innerLabelPosY = 30;
    int deltaY = 22;

    // Make a background box
    GUI.BeginGroup(new Rect(boxPosX, boxPosY, 320, 460));
    GUI.Box(new Rect(0, 0, 320, 460), String.Empty);

    GUI.Label(new Rect(10, 10, 280, 22), "Player Info");

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Player Id");
    innerLabelPosY += deltaY;
    playerId = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), playerId);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Player Name");
    innerLabelPosY += deltaY;
    playerName = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), playerName);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Player UserName");
    innerLabelPosY += deltaY;
    playerUserName = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), playerUserName);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Is Male? (true or false)");
    innerLabelPosY += deltaY;
    isMaleStr = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), isMaleStr);
    innerLabelPosY += deltaY;
    
    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Birthdate (DDMMYYYY)");
    innerLabelPosY += deltaY;
    birthdateStr = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), birthdateStr);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "e-Mail");
    innerLabelPosY += deltaY;
    email = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), email);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Location");
    innerLabelPosY += deltaY;
    location = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), location);
    innerLabelPosY += deltaY;

    GUI.Label(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), "Location Id");
    innerLabelPosY += deltaY;
    locId = GUI.TextField(new Rect(innerLabelPosX, innerLabelPosY, 290, 22), locId);
    innerLabelPosY += deltaY;
    // Second step leaves a blank 22 px row before the button: after Location Id (k=7, box at 360)
    // the cursor reaches 382, then 404.
    innerLabelPosY += deltaY;


    // The button spans y 404 to 444, inside the 460-high box; each added field pushes it down 44
    // px.
    if (GUI.Button(new Rect(10, innerLabelPosY, 285, 40), "Add Info"))
    {
      waitingData = true;
      startOperationTime = DateTime.Now;
    }

    // The waiting bar comes after EndGroup so its rectangle is in screen coordinates, not panel
    // coordinates.
    GUI.EndGroup();

    if (waitingData)
    {
      GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
    }
  }
  //---------------------------------------------------------------------
  private void onPlayerInfoRes(bool res, string str)
  {
    // Only clears the flag, so the next GUI pass stops drawing the bar; the timing fields are left
    // unchanged.
    waitingData = false;
  }
  //---------------------------------------------------------------------
}
