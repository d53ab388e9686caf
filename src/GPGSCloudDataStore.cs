/*
 * Keeps one save string in Google Play Game Services cloud slot 0 for the iDataStore interface.
 * Reads, writes and deletes go through PlayGameServices calls, and their results come back as
 * GPGManager events. Each public request sets state, starts a timer, checks sign-in, stores the
 * caller's callback in resCallback and subscribes a success and failure handler pair. Whichever
 * handler fires unsubscribes both, sets state back to None and reports through the callback.
 * Update has to run every frame to enforce the timeout: when no event arrives within TimeOut
 * seconds it calls the matching failure handler with "Time out!".
 */
using UnityEngine;

public class GPGSCloudDataStore : iDataStore 
{
	/// <summary>
	/// Seconds a pending request may wait, as measured in Update, before it is reported as failed.
	/// </summary>
	private const float TimeOut = 10.0f;

    /// <summary>
    /// Callback of the most recent request. Every handler reports through this one field, so a new
    /// Read, Write or Remove replaces the one stored before it.
    /// </summary>
    private BackendRes resCallback;
	private float timer;
	private float lastTime;
    /// <summary>
    /// Copy of the last string written. It becomes the result when the confirming load answers that
    /// the key does not exist.
    /// </summary>
    private string dataToSave = string.Empty;
    private string lastData = string.Empty; 
	private bool isDataLoaded = false;
    private int loadCount = 0;

    /// <summary>
    /// Which operation is pending. None means Update does no timing.
    /// </summary>
    private enum States
    {
        None,
        Reading,
        Writing,
        Removing
    }
    private States state = States.None;

    public void OnEnable() { }
    public void OnDisable() { }

    public void Update()
    {
        if (state != States.None)
        {
            // Adds the time since the previous Update. Example: a request at 2.0 s followed by
            // frames at 4.0, 8.0 and 12.0 s gives timer 2, 6 and 10, so the third frame reaches
            // TimeOut.
            timer += Time.time - lastTime;
            if (timer >= TimeOut)
            {
                // The timeout goes through the normal failure handler, which also removes the
                // event subscriptions, so a late plugin event no longer reaches this object.
                switch (state)
                {
                    case States.Reading:
                        {
                            onLoadCloudDataFailed("Time out!");
                        }
                        break;
                    case States.Writing:
                        {
                            onUpdateCloudDataFailed("Time out!");
                        }
                        break;
                    case States.Removing:
                        {
                            onDeleteCloudDataFailed("Time out!");
                        }
                        break;
                    default:
                        {
                            // Do nothing
                        }
                        break;
                }

                // Cleared after the handler so Update stops timing until the next request.
                timer = 0.0f;
                state = States.None;
            }
            // Runs on every pending frame, including the timeout frame, so the next interval is
            // measured from here.
            lastTime = Time.time;
        }
    }

    /// <summary>
    /// The timer starts before the sign-in check. When the user is not authenticated, state goes
    /// back to None at once, so Update never times out a request that was never sent.
    /// </summary>
    public void ReadData(string username, BackendRes ber)
    {
        state = States.Reading;
        timer = 0.0f;
        lastTime = Time.time;

            if (Social.localUser == null || !Social.localUser.authenticated)
            {
                state = States.None;
                if (ber != null)
                    ber(false, "Google Play Game Services not logged in...");
                Debug.Log("[GPGSCloudDataStore] User not authenticated!");
                return;
            }
    
        resCallback = ber;

        GPGManager.loadCloudDataForKeySucceededEvent += onLoadCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent += onLoadCloudDataFailed;

        // Requests key 0. The loaded string arrives as the second argument of the success event
        // and is passed unchanged to the caller.
        PlayGameServices.loadCloudDataForKey(0, true);
    }

    private void onLoadCloudDataSuccess(int arg1, string arg2)
    {
        state = States.None;
        GPGManager.loadCloudDataForKeySucceededEvent -= onLoadCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent -= onLoadCloudDataFailed;

        if (resCallback != null)
            resCallback(true, arg2);
    }

    /// <summary>
    /// Also the timeout path for reads. The message, either the plugin's error or "Time out!",
    /// reaches the caller with false.
    /// </summary>
    private void onLoadCloudDataFailed(string obj)
    {
        state = States.None;
        GPGManager.loadCloudDataForKeySucceededEvent -= onLoadCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent -= onLoadCloudDataFailed;
        isDataLoaded = false;
        if (resCallback != null)
            resCallback(false, obj);
    }

    /// <summary>
    /// Hands data to setStateData for key 0, then loads key 0 with the update handlers listening.
    /// The write is reported as complete when that load answers.
    /// </summary>
    public void WriteData(string username, string data, BackendRes ber)
    {
        state = States.Writing;
        timer = 0.0f;
        lastTime = Time.time;


            if (Social.localUser == null || !Social.localUser.authenticated)
            {
                state = States.None;
                if (ber != null)
                    ber(false, "Google Play Game Services not logged in...");
                Debug.Log("[GPGSCloudDataStore] User not authenticated!");
                return;
            }

        resCallback = ber;
        PlayGameServices.setStateData(data, 0);
        GPGManager.loadCloudDataForKeySucceededEvent += onUpdateCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent += onUpdateCloudDataFailed;
        // Kept so that a "State key not found" answer can still report success with what was
        // written.
        dataToSave = data;
        PlayGameServices.loadCloudDataForKey(0, false);
    }

    /// <summary>
    /// Success returns the string delivered by the confirming load, which can differ from
    /// dataToSave.
    /// </summary>
    private void onUpdateCloudDataSuccess(int arg1, string arg2)
    {
        state = States.None;
        GPGManager.loadCloudDataForKeySucceededEvent -= onUpdateCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent -= onUpdateCloudDataFailed;
        if (resCallback != null)
            resCallback(true, arg2);
    }

    private void onUpdateCloudDataFailed(string obj)
    {
        state = States.None;
        GPGManager.loadCloudDataForKeySucceededEvent -= onUpdateCloudDataSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent -= onUpdateCloudDataFailed;

        // A missing key on the confirming load counts as success with the written data. Every
        // other message, including "Time out!", is a failure.
        if (obj == "State key not found")
        {
            if (resCallback != null)
                resCallback(true, dataToSave);
        }
        else
        {
            if (resCallback != null)
                resCallback(false, obj);
        }
    }

	/// <summary>
	/// Same pattern as reads but on the delete events. The unauthenticated path writes no Debug.Log
	/// here.
	/// </summary>
	public void RemoveData(string username, BackendRes ber) 
	{
        state = States.Removing;
        timer = 0.0f;
        lastTime = Time.time;


            if (Social.localUser == null || !Social.localUser.authenticated)
            {
                state = States.None;
                if (ber != null)
                    ber(false, "Google Play Game Services not logged in...");

                return;
            }

        resCallback = ber;
        GPGManager.deleteCloudDataForKeySucceededEvent += onDeleteCloudDataSuccess;
        GPGManager.deleteCloudDataForKeyFailedEvent += onDeleteCloudDataFailed;
        PlayGameServices.deleteCloudDataForKey(0, true);
	}

    /// <summary>
    /// Passes the plugin's string from the delete event to the caller with true.
    /// </summary>
    private void onDeleteCloudDataSuccess(string obj)
    {
        state = States.None;
        GPGManager.deleteCloudDataForKeySucceededEvent -= onDeleteCloudDataSuccess;
        GPGManager.deleteCloudDataForKeyFailedEvent -= onDeleteCloudDataFailed;
        if (resCallback != null)
            resCallback(true, obj);
    }

    private void onDeleteCloudDataFailed(string obj)
    {
        state = States.None;
        GPGManager.deleteCloudDataForKeySucceededEvent -= onDeleteCloudDataSuccess;
        GPGManager.deleteCloudDataForKeyFailedEvent -= onDeleteCloudDataFailed;
        if (resCallback != null)
            resCallback(false, obj);
    }

    /// <summary>
    /// Availability and authentication are the same test here: whether the plugin reports a
    /// signed-in user. The request methods check Social.localUser.authenticated instead.
    /// </summary>
    public bool IsAvailable()
    {
        return PlayGameServices.isSignedIn();
    }

    public bool IsUserAuthenticated()
    {
        return PlayGameServices.isSignedIn();
    }

    /// <summary>
    /// No test name is used. The username arguments of every request in this class are ignored.
    /// </summary>
    public void SetTestUserName(string un) { }
}
