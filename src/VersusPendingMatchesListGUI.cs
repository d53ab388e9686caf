/*
 * Lists the player's pending versus matches in a fixed set of row widgets, one page at a time,
 * with next and previous buttons. Showing the popup asks the match data manager for the lists,
 * shows the processing text, and disables paging until the reply comes. On success the pending
 * matches are split into pages and the rows are filled; on failure the popup closes and an error
 * popup opens.
 */
using UnityEngine;

/// <summary>
/// This class is the main class for the MultiplayerMatchList GUI
/// </summary>
public class VersusPendingMatchesListGUI : MonoBehaviour
{
    public GUI3DButton nextPageButton;
    public GUI3DButton prevPageButton;
    public GUI3DText processing;
    public GUI3DText noPendingMatches;
    public VersusPendingMatchGUI[] pendingMatchesGUI;

    private VersusMultiplayerMatchData[] pendingMatches;
    private bool waitingServer;
    private GUI3DPopup popup;
    private int page;
    private int totalPages;

    /// <summary>
    /// Buttons are hooked in Awake, which runs once, so enabling the popup again does not add
    /// duplicate handlers.
    /// </summary>
    public void Awake()
    {
        nextPageButton.ClickEvent += OnNextPageClick;
        prevPageButton.ClickEvent += OnPrevPageClick;
    }

    public void OnEnable()
    {
        if (popup == null)
        {
            popup = GetComponent<GUI3DPopup>();
        }

        // Data is refreshed only when the popup is actually showing.
        if (popup.IsShowing)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        nextPageButton.SetEnable(false);
        prevPageButton.SetEnable(false);
        noPendingMatches.SetVisible(false);

        for (int i = 0; i < pendingMatchesGUI.Length; ++i)
        {
            pendingMatchesGUI[i].gameObject.SetActive(false);
        }

        processing.SetVisible(true);
        page = 0;
        waitingServer = true;
        // waitingServer stays true until a reply arrives, which blocks the page buttons and makes
        // OnGetMatchesResponse accept only the first reply to each request.
        VersusMatchDataManager.GetMatchesList(OnGetMatchesResponse, false);
    }

    private void OnGetMatchesResponse(bool res, VersusMultiplayerMatchData[] pendingMatches, VersusMultiplayerMatchData[] finishedMatches)
    {
        if (waitingServer)
        {
            waitingServer = false;
            processing.SetVisible(false);

            if (res)
            {
                this.pendingMatches = pendingMatches;
                page = 0;
                // Pages round up, so 7 matches in 3 rows give 3 pages, and 0 matches give 0 pages,
                // which leaves the next button off.
                totalPages = Mathf.CeilToInt(pendingMatches.Length / (float)pendingMatchesGUI.Length);
                UpdateVisibleMatches();
            }
            else
            {
                GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
                GUI3DPopupManager.Instance.ShowPopup("Error", "Server Not Found", "Server Not Found");
            }
        }
    }

    private void OnNextPageClick(GUI3DOnClickEvent evt)
    {
        if (waitingServer)
        {
            return;
        }

        if (page + 1 < totalPages)
        {
            ++page;
            UpdateVisibleMatches();
        }
    }

    private void OnPrevPageClick(GUI3DOnClickEvent evt)
    {
        if (waitingServer)
        {
            return;
        }

        if (page > 0)
        {
            --page;
            UpdateVisibleMatches();
        }
    }

    private void UpdateVisibleMatches()
    {
        noPendingMatches.SetVisible(pendingMatches.Length == 0);

        for (int i = 0; i < pendingMatchesGUI.Length; ++i)
        {
            // Maps a row to a match, so on page 2 with 3 rows, row 0 shows match 6; rows past the
            // end are hidden.
            int dataIndex = i + (page * pendingMatchesGUI.Length);
            if (dataIndex < pendingMatches.Length)
            {
                pendingMatchesGUI[i].gameObject.SetActive(true);
                pendingMatchesGUI[i].SetData(pendingMatches[dataIndex]);
            }
            else
            {
                pendingMatchesGUI[i].gameObject.SetActive(false);
            }
        }

        prevPageButton.SetEnable(page > 0);
        nextPageButton.SetEnable(page + 1 < totalPages);
        prevPageButton.SetVisible(page > 0);
        nextPageButton.SetVisible(page + 1 < totalPages);
    }
}
