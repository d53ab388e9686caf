/*
 * Builds a friends list from leaderboard scores loaded through Unity's Social API. A load is
 * requested at Initialize when already signed in, after each successful GPG sign-in, whenever the
 * app regains focus, and on demand through GetFriends. OnScores turns the returned scores into
 * SocialUserFriend entries; LoadFriends refills the list without the local user and raises
 * OnFacebookFriendsLoaded. GetFriends hands out the live list, which is cleared and refilled in
 * place.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

public class SocialFriendsManager : MonoBehaviorSingletonCreate<SocialFriendsManager>
{
    public event Action OnFacebookFriendsLoaded;
    
    private List<SocialUserFriend> friends;

    public bool FriendsLoaded     { get { return friendsLoaded; } }

    protected override void Initialize()
    {
        base.Initialize();

        friends = new List<SocialUserFriend>();
        // Removing the handler before adding it keeps it registered once even if Initialize runs
        // again.
        GPGManager.authenticationSucceededEvent -= OnAuth;
        GPGManager.authenticationSucceededEvent += OnAuth;

        if (Social.localUser.authenticated)
        {
            RequestFriends();
        }
    }

    public void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            RequestFriends();
        }
    }

    private void OnAuth(string userId)
    {
        RequestFriends();
    }

    public void RequestFriends()
    {
        if (Social.localUser.authenticated)
        {
            // Results arrive asynchronously in OnScores; when not signed in, nothing happens.
            Social.LoadScores("YOUR_LEADERBOARD_ID",
                              OnScores);
        }
    }

    private bool friendsLoaded;
    private void OnScores(IScore[] obj)
    {
        // Set even when no scores came back, so it marks that a response arrived, not that friends
        // exist.
        friendsLoaded = true;

        GPGSScore[] data = (GPGSScore[])obj;
        
        if (data != null)
        {
            Debug.Log("Scores result: " + data + " - " + data.Length);
        }
        else
        {
            Debug.Log("Scores result: " + data);
        }
        
        // A null or empty result leaves the current list in place and raises no event.
        if (data != null && data.Length > 0)
        {
            SocialUserFriend[] newFriendsApi = new SocialUserFriend[data.Length];
            for (int i = 0; i < data.Length; ++i)
            {
                newFriendsApi[i] = new SocialUserFriend();
                newFriendsApi[i].Id = data[i].Score.playerId;
                newFriendsApi[i].Name = data[i].Score.displayName;
                newFriendsApi[i].Picture = "https://www.google.com/s2/photos/profile/" + data[i].Score.playerId;
            }
            LoadFriends(newFriendsApi);
        }
    }

    public void LoadFriends(SocialUserFriend[] friendArray)
    {
        friends.Clear();
        
        if (friendArray != null)
        {
            foreach (SocialUserFriend user in friendArray)
            {
                // Excludes the signed-in player, whose own score is in the same result.
                if (user.Id != Social.localUser.id)
                {
                    friends.Add(user);
                }
            }
        }

        // Raised even when friendArray is null, after the list has been emptied.
        if (OnFacebookFriendsLoaded != null)
        {
            OnFacebookFriendsLoaded();
        }
    }
    
    /// <summary>
    /// Returns at once with the current contents; any reload it starts fills this same list later.
    /// forceCheck reloads only when the list is empty, forceUpdate always reloads.
    /// </summary>
    public List<SocialUserFriend> GetFriends(bool forceCheck = false, bool forceUpdate = false)
    {
        if ((forceCheck && friends.Count == 0) || forceUpdate)
        {
            RequestFriends();
        }
        
        return friends;
    }
}
