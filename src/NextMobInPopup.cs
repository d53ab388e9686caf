/*
 * Counts down in UTC to the next mob's start date, using the same day and HH:MM:SS formats as the
 * current-mob countdown.
 */
using UnityEngine;

public class NextMobInPopup : MonoBehaviour {
    public GUI3DText TimeLeft;

    private int lastDiff = 0;

    public void Update() {
        UpdateTime();
    }

    private void UpdateTime() {
        System.TimeSpan remaining = StartupInfoManager.StartupInfo.nextMobDate - System.DateTime.UtcNow;
        // Only the seconds component is compared, and it changes every second. For example, 2 h 5
        // min 9 s left shows 02:05:09.
        if(remaining.Seconds != lastDiff) {
            if(remaining.Ticks < 0) {
                TimeLeft.Text = "00:00:00";
            }
            else if(remaining.TotalDays > 1) {
                TimeLeft.Text = string.Format("{0} day(s)", (int)remaining.TotalDays);
            }
            else {
                TimeLeft.Text = string.Format("{0:00}:{1:00}:{2:00}", remaining.Hours, remaining.Minutes, remaining.Seconds);
            }
            lastDiff = remaining.Seconds;
        }
    }
}
