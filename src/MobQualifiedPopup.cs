/*
 * Shows a countdown to the end of the current mob event and redraws the text only when the
 * whole-second count changes.
 */
using UnityEngine;

public class MobQualifiedPopup : MonoBehaviour {
    public GUI3DText TimeLeft;
    
    private int lastDiff = 0;

    public void Update() {
        UpdateTime();
    }

    
    private void UpdateTime() {
        System.TimeSpan remaining = StartupInfoManager.StartupInfo.mobCurrent.RemainingTime;
        // Past the end it shows zeros. Above one day it shows whole days, so 1.5 days reads "1
        // day(s)". Otherwise it shows HH:MM:SS.
        if((int)remaining.TotalSeconds != lastDiff) {
            if(remaining.Ticks < 0) {
                TimeLeft.Text = "00:00:00";
            }
            else if(remaining.TotalDays > 1) {
                TimeLeft.Text = string.Format("{0} day(s)", (int)remaining.TotalDays);
            }
            else {
                TimeLeft.Text = string.Format("{0:00}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds);
            }
            lastDiff = (int)remaining.TotalSeconds;
        }
    }

}
