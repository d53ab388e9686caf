/*
 * Shows the time left until the leaderboards reset, as a localized prefix followed by days and
 * hours. The value comes from startup info at Start, or from UpdateText when a fresh value
 * arrives. TimeSpan.MinValue means no value.
 */
using UnityEngine;

public class LeaderboardResetText : MonoBehaviour
{
	private void Start()
	{
		GUI3DText text = GetComponent<GUI3DText>();
		
		if (text != null) {
			if (StartupInfoManager.StartupInfo != null) {
				
				if (StartupInfoManager.StartupInfo.timeLeftToResetLeaderboards != System.TimeSpan.MinValue) {
					setTimeLeftText (text, 
						StartupInfoManager.StartupInfo.timeLeftToResetLeaderboards.Days, 
						StartupInfoManager.StartupInfo.timeLeftToResetLeaderboards.Hours);
				} else {
					// A MinValue time clears the text. With no startup info, the text is left as
					// it was.
					text.Text = string.Empty;	
				}
			}
		}
	}
	
	public void UpdateText(System.TimeSpan timespan)
	{
		GUI3DText text = GetComponent<GUI3DText> ();
		
		if (text) {
			// Clearing first means a MinValue timespan leaves the text blank.
			text.Text = string.Empty;	
		}
		
		if (text != null) {
			if (timespan != System.TimeSpan.MinValue) {
				setTimeLeftText (text, timespan.Days, timespan.Hours);
			}
		}
	}
	
	/// <summary>
	/// Chooses singular or plural wording; minutes are ignored. Example: 0 days 1 hour gives
	/// "prefix 1 hour", and 3 days 5 hours gives "prefix 3 days 5 hours". The prefix is entry 0 of
	/// the "Leaderboard" localization group.
	/// </summary>
	private void setTimeLeftText(GUI3DText text, int days, int hours) {
		if (days == 0) {
			if (hours == 1) {
				text.Text = string.Format("{0} 1 hour", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"));
			} else {
				text.Text = string.Format("{0} {1} hours", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"), hours);
			}
		} else if (days == 1) {
			if (hours == 1) {
				text.Text = string.Format("{0} 1 day 1 hour", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"), hours);
			} else {
				text.Text = string.Format("{0} 1 day {1} hours", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"), hours);
			}
		} else {
			if (hours == 1) {
				text.Text = string.Format("{0} {1} days {2} hour", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"), days, hours);
			} else {
				text.Text = string.Format("{0} {1} days {2} hours", GUI3DLocalization.Instance.GetText("Leaderboard", 0, "Bad Text"), days, hours);
			}
		}
	}
}
