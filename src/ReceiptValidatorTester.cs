/*
 * Draws a test panel whose two buttons send hardcoded receipt strings to ReceiptValidator.Instance
 * and display the outcome. A press clears the previous result, records the start time and sets
 * waitingData before the call goes out. When onReceiptValidationFinish is called back, it takes
 * the elapsed wall time, maps the result pair to "Valid", "INVALID" or "Error", and clears the
 * waiting flag. The result and time labels are redrawn on every GUI pass, so a new outcome appears
 * on the next repaint with no extra wiring. While a request is pending, a "Waiting..." bar covers
 * the bottom of the screen.
 */
using UnityEngine;
using System;

/// <summary>
/// Makes OnGUI run in the editor, so the panel is drawn without entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class ReceiptValidatorTester : MonoBehaviour
{
  public int boxPosX;
  /// <summary>
  /// Default vertical offset of the panel; the inspector can override it.
  /// </summary>
  public int boxPosY = 190;

  /// <summary>
  /// Empty before the first result and while a request is pending, so the label then reads
  /// "Validate Result: " with nothing after it.
  /// </summary>
  private string validateRes = String.Empty;

  /// <summary>
  /// Sent exactly as stored; the names mark which outcome each button is meant to produce.
  /// </summary>
  private const string validReceipt = "ewoJInNpZ25hdHVyZSIgPSAiQWswSjAvcXRwUUxVaytkZ2xuZnM5dTBxSUsxc2RBV1FaWFFRbGdGT29MSWN6dVpJVEJ3MWJYQlo0enN6TWZyeGZ1bGJmS3hsWWVKSThCbitCdEVZYnB1RGc3NldWaUpSVU1CSTJrT3Q5aGt0MWc1NTBXT0VldjJZblpzWG5jWDZVcUZXVS82UzF0NXU4R09BeWYwdHhXOFlVSEp0Z2FGYjlCZUlBZTc3bUpUTkFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBNExUQTNJREV5T2pBMU9qUTRJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluVnVhWEYxWlMxcFpHVnVkR2xtYVdWeUlpQTlJQ0kyWm1GaE9HUmlOR05qTVdRMk5EYzBaRFZpT0RJNE1XTTBPREJtTkRVNU0yRTJNRFUyWWpobUlqc0tDU0p2Y21sbmFXNWhiQzEwY21GdWMyRmpkR2x2YmkxcFpDSWdQU0FpTVRBd01EQXdNREExTkRFek1UUTNNaUk3Q2draVluWnljeUlnUFNBaU1TNDBMamNpT3dvSkluUnlZVzV6WVdOMGFXOXVMV2xrSWlBOUlDSXhNREF3TURBd01EVTFNRGszT1RVNElqc0tDU0p4ZFdGdWRHbDBlU0lnUFNBaU1TSTdDZ2tpYjNKcFoybHVZV3d0Y0hWeVkyaGhjMlV0WkdGMFpTMXRjeUlnUFNBaU1UTTBORE0yTmpNME9EQXdNQ0k3Q2draWNISnZaSFZqZEMxcFpDSWdQU0FpWTI5dExtUmxaR0ZzYjNKa0xuSjFibTVwYm1kbWNtVmtMblpoYkhWbGNHRmphekVpT3dvSkltbDBaVzB0YVdRaUlEMGdJalUwT1RVNE5qa3lNQ0k3Q2draVltbGtJaUE5SUNKamIyMHVaR1ZrWVd4dmNtUXVjblZ1Ym1sdVoyWnlaV1FpT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TkRZeE5qY3pNek13TURBaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EZ3RNamdnTVRVNk1qSTZNVE1nUlhSakwwZE5WQ0k3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EZ3RNamdnTURnNk1qSTZNVE1nUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0Nna2liM0pwWjJsdVlXd3RjSFZ5WTJoaGMyVXRaR0YwWlNJZ1BTQWlNakF4TWkwd09DMHdOeUF4T1Rvd05UbzBPQ0JGZEdNdlIwMVVJanNLZlE9PSI7CgkiZW52aXJvbm1lbnQiID0gIlNhbmRib3giOwoJInBvZCIgPSAiMTAwIjsKCSJzaWduaW5nLXN0YXR1cyIgPSAiMCI7Cn0=";

  private const string invalidReceipt = "ewoJInNpZ25hdHVyZSIgPSAiQWswSjAvcXRwUUxVaytkZ2xuZnM5dTBxSUsxc2RBV1FaWFFRbGdGT29MSWN6dVpJVEJ3MWJYQlo0enN6TWZyeGZ1bGJmS3hsWWVKSThCbitCdEVZYnB1RGc3NldWaUpSVU1CSTJrT3Q5aGt0MWc1NTBXT0VldjJZblpzWG5jWDZVcUZXVS82UzF0NXU4R09BeWYwdHhXOFlVSEp0Z2FGYjlCZUlBZTc3bUpUTkFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBNExUQTNJREV5T2pBMU9qUTRJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluVnVhWEYxWlMxcFpHVnVkR2xtYVdWeUlpQTlJQ0kyWm1GaE9HUmlOR05qTVdRMk5EYzBaRFZpT0RJNE1XTTBPREJtTkRVNU0yRTJNRFUyWWpobUlqc0tDU0p2Y21sbmFXNWhiQzEwY21GdWMyRmpkR2x2YmkxcFpDSWdQU0FpTVRBd01EQXdNREExTkRFek1UUTNNaUk3Q2draVluWnljeUlnUFNBaU1TNDBMamNpT3dvSkluUnlZVzV6WVdOMGFXOXVMV2xrSWlBOUlDSXhNREF3TURBd01EVTFNRGszT1RVNElqc0tDU0p4ZFdGdWRHbDBlU0lnUFNBaU1TSTdDZ2tpYjNKcFoybHVZV3d0Y0hWeVkyaGhjMlV0WkdGMFpTMXRjeUlnUFNBaU1UTTBORE0yTmpNME9EQXdNQ0k3Q2draWNISnZaSFZqZEMxcFpDSWdQU0FpWTI5dExtUmxaR0ZzYjNKa0xuSjFibTVwYm1kbWNtVmtMblpoYkhWbGNHRmphekVpT3dvSkltbDBaVzB0YVdRaUlEMGdJalUwT1RVNE5qa3lNQ0k3Q2draVltbGtJaUE5SUNKamIyMHVaR1ZrWVd4dmNtUXVjblZ1Ym1sdVoyWnlaV1FpT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TkRZeE5qY3pNek13TURBaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EZ3RNamdnTVRVNk1qSTZNVE1nUlhSakwwZE5WQ0k3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EZ3RNamdnTURnNk1qSTZNVE1nUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0Nna2liM0pwWjJsdVlXd3RjSFZ5WTJoaGMyVXRaR0YwWlNJZ1BTQWlNakF4TWkwd09DMHdOeUF4T1Rvd05UbzBPQ0JGZEdNdlIwMVVJanNLZlE9PSI7CgkiZW52aXJvbm1lbnQiID0gIlNhbmRib3giOwoJInBvZCIgPSAiMTAwIjsKCSJzaWduaW5nLXN0YXR1cyIgPSAiMCI7770=";

  /// <summary>
  /// Set on each press and used only by the callback to compute operationTimeLen.
  /// </summary>
  private DateTime startOperationTime;
  /// <summary>
  /// Stays zero until the first callback, and keeps the previous run's value while a new request is
  /// pending.
  /// </summary>
  private TimeSpan operationTimeLen;
  private bool waitingData = false;

  //---------------------------------------------------------------------
  void OnGUI()
  {
    // Make a background box
    GUI.BeginGroup(new Rect(boxPosX, boxPosY, 300, 260));
    GUI.Box(new Rect(0, 0, 300, 260), String.Empty);

    GUI.Label(new Rect(10, 10, 280, 22), "Receipt Validation (iOS only)");

    // Reads validateRes on every pass, so a value set by the callback shows up on the next
    // repaint.
    GUI.Label(new Rect(10, 40, 280, 22), String.Format("Validate Result: {0}", validateRes));
    // Prints TotalSeconds: a start at 12:00:00.000 and a callback at 12:00:01.250 show 1.25
    // seconds.
    GUI.Label(new Rect(10, 70, 280, 22), String.Format("Operation time: {0} seconds", operationTimeLen.TotalSeconds));

    if( GUI.Button(new Rect(10, 110, 280, 60), "Validate Valid Receipt") )
    {
      waitingData = true;
      // DateTime.Now is wall-clock time, so the measured time includes network time and any frames
      // that pass before the callback runs.
      startOperationTime = DateTime.Now;

      // Clearing comes before the call, so a callback that runs immediately inside ValidateReceipt
      // leaves its result visible instead of having it wiped.
      validateRes = String.Empty;
      // The second argument is true for both buttons, and both pass the same callback method.
      ReceiptValidator.Instance.ValidateReceipt(validReceipt, true, onReceiptValidationFinish);
    }
    // A press while a request is pending restarts the timer. Both requests then share one
    // callback, so whichever result arrives first clears the flag and sets the labels.
    if( GUI.Button(new Rect(10, 180, 280, 60), "Validate Invalid Receipt") )
    {
      waitingData = true;
      startOperationTime = DateTime.Now;

      validateRes = String.Empty;
      ReceiptValidator.Instance.ValidateReceipt(invalidReceipt, true, onReceiptValidationFinish);
    }
    GUI.EndGroup();

    // Drawn after EndGroup, so its rectangle is in screen coordinates: 22 px tall and 32 px above
    // the bottom edge.
    if (waitingData)
    {
      GUI.Box(new Rect(0, Screen.height-32, Screen.width, 22), "Waiting...");
    }
  }
  //---------------------------------------------------------------------
  private void onReceiptValidationFinish(bool res, bool isValid)
  {
    // Cleared on every outcome, including errors, so the bar always disappears once a callback
    // arrives.
    waitingData = false;

    // The elapsed time is computed before the result mapping, so it is recorded even when the
    // outcome is "Error".
    operationTimeLen = DateTime.Now - startOperationTime;

    // res false gives "Error" whatever isValid is; res true lets isValid choose between "Valid"
    // and "INVALID".
    if ( res )
    {
      if (isValid)
      {
        validateRes = "Valid";
      }
      else
      {
        validateRes = "INVALID";
      }
    }
    else
    {
      validateRes = "Error";
    }
  }
  //---------------------------------------------------------------------
}
