/*
 * Badge that counts versus matches needing attention. On every enable it hides the icon and
 * requests the match list. The callback adds the pending and finished counts the flags include,
 * then shows the icon with that number, or "+" above nine. A failed request leaves the icon
 * hidden.
 */
using UnityEngine;

public class VersusMultiplayerNotificationsIcon : MonoBehaviour 
{
    public GUI3DObject icon;
    public GUI3DText counter;

    public bool includePendingMatches = true;
    public bool includeFinishedMatches = true;

    public void OnEnable()
    {
        icon.SetVisible(false);
        VersusMatchDataManager.GetMatchesList(OnGetMatchesResponse, false);
    }
    private void OnGetMatchesResponse(bool res, VersusMultiplayerMatchData[] pendingMatches, VersusMultiplayerMatchData[] finishedMatches)
    {
        // Only a successful response changes the icon; on failure it stays hidden from OnEnable.
        if (res)
        {
            int count = 0;
            if(includePendingMatches)
                count += pendingMatches.Length;
            if(includeFinishedMatches)
                count += finishedMatches.Length;
            if(count>0)
            {
                icon.SetVisible(true);
                // Counts of 10 and up show "+", e.g. 12 becomes "+" and 9 stays "9".
                if (count > 9)
                    counter.Text = "+";
                else
                    counter.Text = count.ToString();
            }
            else
            {
                icon.SetVisible(false);
            }
        }
    }
}
