/*
 * Implements Unity's ISocialPlatform on Android over the PlayGameServices plugin: achievement
 * unlocks and listing, score submission, leaderboard score loading, the built-in UIs, sign-in and
 * sign-out. Asynchronous calls share one pattern: store the caller's callback in a field,
 * subscribe a success and failure handler to GPGManager, call the plugin, and let whichever
 * handler fires unsubscribe both before invoking the stored callback. Each callback lives in a
 * single field, so a second call of the same kind before the first answers replaces it. Members
 * the platform does not support are empty or return null or false.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class SocialAndroid : ISocialPlatform {
    private Action<bool> onSubmitScore;
    private Action<bool> onSubmitAchievement;
    private Action<IScore[]> onLoadScores;
	/// <summary>
	/// Sign-in state is held by this GPSUser. localUser returns it, and Authenticate uses it rather
	/// than its user argument.
	/// </summary>
	private ILocalUser user = new GPSUser();
	
	public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
		
	}
		
	/// <summary>
	/// The progress value is ignored: any report unlocks the achievement outright.
	/// </summary>
	public void ReportProgress( string achievementID, double progress, Action<bool> callback ) {
        onSubmitAchievement = callback;
        GPGManager.unlockAchievementSucceededEvent += OnUnlockAchievementSuccess;
        GPGManager.unlockAchievementFailedEvent += OnUnlockAchievementFailed;
        PlayGameServices.unlockAchievement(achievementID, true);
	}

    /// <summary>
    /// Reports true whatever the bool carried by the event.
    /// </summary>
    private void OnUnlockAchievementSuccess(string arg1, bool arg2)
    {
        GPGManager.unlockAchievementSucceededEvent -= OnUnlockAchievementSuccess;
        GPGManager.unlockAchievementFailedEvent -= OnUnlockAchievementFailed;

        if (onSubmitAchievement != null)
        {
            onSubmitAchievement.Invoke(true);
        }
    }

    private void OnUnlockAchievementFailed(string arg1, string arg2)
    {
        GPGManager.unlockAchievementSucceededEvent -= OnUnlockAchievementSuccess;
        GPGManager.unlockAchievementFailedEvent -= OnUnlockAchievementFailed;

        if (onSubmitAchievement != null)
        {
            onSubmitAchievement.Invoke(false);
        }
    }

    public void LoadAchievementDescriptions( Action<IAchievementDescription[]> callback ) {}
    /// <summary>
    /// Synchronous. It reads achievement metadata from the plugin and wraps each entry in a
    /// GPGSAchievement. A null or empty list gives the callback null rather than an empty array.
    /// </summary>
    public void LoadAchievements( Action<IAchievement[]> callback ) {
        var achievements = PlayGameServices.getAllAchievementMetadata();
        if (achievements != null && achievements.Count > 0)
        {
            var ret = new GPGSAchievement[achievements.Count];
            for (int i = 0; i < achievements.Count; ++i)
            {
                ret[i] = new GPGSAchievement(achievements[i]);
            }
            callback(ret);
        }
        else callback(null);
    }
    public IAchievement CreateAchievement() { return null; }
    
    public void ReportScore( long score, string board, Action<bool> callback ) {
        onSubmitScore = callback;
        GPGManager.submitScoreSucceededEvent += OnSubmitScoreSuccess;
        GPGManager.submitScoreFailedEvent += OnSubmitScoreFailed;
        PlayGameServices.submitScore(board, score);
    }

    private void OnSubmitScoreSuccess(string arg1, System.Collections.Generic.Dictionary<string, object> arg2)
    {
        GPGManager.submitScoreSucceededEvent -= OnSubmitScoreSuccess;
        GPGManager.submitScoreFailedEvent -= OnSubmitScoreFailed;

        if (onSubmitScore != null)
        {
            onSubmitScore.Invoke(true);
        }
    }

    private void OnSubmitScoreFailed(string arg1, string arg2)
    {
        GPGManager.submitScoreSucceededEvent -= OnSubmitScoreSuccess;
        GPGManager.submitScoreFailedEvent -= OnSubmitScoreFailed;

        if (onSubmitScore != null)
        {
            onSubmitScore.Invoke(false);
        }
    }
	
	public void LoadScores( string leaderboardID, Action<IScore[]> callback ) {
        GPGManager.loadScoresSucceededEvent += OnLoadScoresSuccess;
        GPGManager.loadScoresFailedEvent += OnLoadScoresFailed;
        onLoadScores = callback;
        // Asks for all-time scores on the given board.
        PlayGameServices.loadScoresForLeaderboard(leaderboardID, GPGLeaderboardTimeScope.AllTime, true, false);
	}

    private void OnLoadScoresSuccess(System.Collections.Generic.List<GPGScore> obj)
    {
        GPGManager.loadScoresSucceededEvent -= OnLoadScoresSuccess;
        GPGManager.loadScoresFailedEvent -= OnLoadScoresFailed;

        // With no stored callback the result is discarded, but the handlers have already been
        // removed.
        if (onLoadScores != null)
        {
            // Converts each GPGScore in list order, so an empty list gives an empty array.
            var scores = new GPGSScore[obj.Count];
            for (int i = 0; i < scores.Length; ++i)
                scores[i] = new GPGSScore(obj[i]);
            onLoadScores.Invoke(scores);
        }
    }

    private void OnLoadScoresFailed(string arg1, string arg2)
    {
        GPGManager.loadScoresSucceededEvent -= OnLoadScoresSuccess; 
        GPGManager.loadScoresFailedEvent -= OnLoadScoresFailed; 
        // Failure is signalled as null, which callers must tell apart from an empty array of
        // scores.
        if (onLoadScores != null)
            onLoadScores.Invoke(null);
    }

    public ILeaderboard CreateLeaderboard() { return null; }
	
	
	public void ShowAchievementsUI() {
		PlayGameServices.showAchievements();
	}
	
	public void ShowLeaderboardUI() {
		PlayGameServices.showLeaderboards();
	}
	
	/// <summary>
	/// The user parameter is ignored; the callback goes to the internal GPSUser.
	/// </summary>
	public void Authenticate(ILocalUser user, Action<bool> callback) {
		this.user.Authenticate(callback);
	}
	public void LoadFriends(ILocalUser user, Action<bool> callback) {	}
	public void LoadScores(ILeaderboard board, Action<bool> callback) { }
	public bool GetLoading(ILeaderboard board) { return false; }
	
	public void Logout() {
		// user is set at construction and never reassigned, so this branch always runs. It clears
		// the "LoginGPGS" preference to 0 before signing out, then lets the GPSUser update its own
		// state.
		if(user!=null) {
            PlayerPrefsWrapper.SetInt("LoginGPGS", 0);
            PlayGameServices.signOut();
			((GPSUser)user).onSignOff();
		}	
	}

    public ILocalUser localUser
    {
        get { return user; }
    }
}
