// Stand-in for the Unity engine's local social platform (UnityEngine.SocialPlatforms.Local) and the
// objects it hands out (UnityEngine.SocialPlatforms.Impl): one local player ("local-player", "Player")
// whose sign-in always succeeds, no friends; reported scores and achievement progress are kept in
// memory and given back when loaded. Every callback is called at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		readonly List<Score> reported = new List<Score>();
		readonly List<Achievement> achievements = new List<Achievement>();

		public ILocalUser localUser { get { user.platform = this; return user; } }

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			if (user is LocalUser u) u.authenticated = true;
			if (callback != null) callback(true);
		}
		/// <summary>
		/// Reports success and loads no one; Unity's local platform gives the signed-in user its
		/// sample friends.
		/// </summary>
		public void LoadFriends(ILocalUser user, Action<bool> callback) { if (callback != null) callback(true); }

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			// Only the local player's own ID is found; Unity's local platform also knows its
			// sample users.
			IUserProfile[] found = (userIDs ?? new string[0]).Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray();
			if (callback != null) callback(found);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { Debug.Log("Not authenticated"); if (callback != null) callback(false); return; }
			reported.Add(new Score(board, score, user.id, DateTime.Now, score.ToString(), 0));
			if (callback != null) callback(true);
		}

		/// <summary>The board's scores, best first, ranked from 1.</summary>
		Score[] Ranked(string board)
		{
			Score[] s = reported.Where(x => x.leaderboardID == board).OrderByDescending(x => x.value).ToArray();
			return s.Select((x, i) => new Score(x.leaderboardID, x.value, x.userID, x.date, x.formattedValue, i + 1)).ToArray();
		}
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] s = Ranked(leaderboardID);
			if (callback != null) callback(s);
		}
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			if (board is Leaderboard lb)
			{
				Score[] all = Ranked(lb.id);
				IEnumerable<Score> chosen = all;
				if (lb.userFilter != null && lb.userFilter.Length > 0) chosen = chosen.Where(s => lb.userFilter.Contains(s.userID));
				if (lb.userScope == UserScope.FriendsOnly) chosen = chosen.Where(s => s.userID == user.id);
				Range r = lb.range;
				if (r.from > 0) chosen = chosen.Where(s => s.rank >= r.from);
				if (r.count > 0) chosen = chosen.Take(r.count);
				lb.scoreList = chosen.Cast<IScore>().ToArray();
				lb.localScore = all.FirstOrDefault(s => s.userID == user.id);
				lb.max = (uint)all.Length;
			}
			if (callback != null) callback(true);
		}
		public bool GetLoading(ILeaderboard board) { return false; }
		public ILeaderboard CreateLeaderboard() { return new Leaderboard { platform = this }; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated) { Debug.Log("Not authenticated"); if (callback != null) callback(false); return; }
			Achievement a = achievements.FirstOrDefault(x => x.id == achievementID);
			if (a == null) achievements.Add(a = new Achievement { id = achievementID });
			a.percentCompleted = progress;
			a.reportedAt = DateTime.Now;
			if (callback != null) callback(true);
		}
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] list = achievements.Select(a => (IAchievement)a.Copy()).ToArray();
			if (callback != null) callback(list);
		}
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			// Always empty here; Unity's local platform returns the sample achievement
			// descriptions it sets up on sign-in.
			if (callback != null) callback(new IAchievementDescription[0]);
		}
		public IAchievement CreateAchievement() { return new Achievement { platform = this }; }

		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		public string userName { get; internal set; } = "";
		public string id { get; internal set; } = "";
		public bool isFriend { get; internal set; }
		public UserState state { get; internal set; } = UserState.Online;
		public Texture2D image { get; internal set; }
		public override string ToString() { return id + " - " + userName + " - " + isFriend + " - " + state; }
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		internal ISocialPlatform platform;

		public LocalUser() { id = "local-player"; userName = "Player"; }
		public void Authenticate(Action<bool> callback) { (platform ?? Social.Active).Authenticate(this, callback); }
		public void LoadFriends(Action<bool> callback) { (platform ?? Social.Active).LoadFriends(this, callback); }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool authenticated { get; internal set; }
		public bool underage { get { return false; } }
	}

	public class Score : IScore
	{
		internal ISocialPlatform platform;

		public Score() : this("", 0L) { }
		public Score(string leaderboardID, long value) : this(leaderboardID, value, "0", DateTime.Now, "", -1) { }
		public Score(string leaderboardID, long value, string userID, DateTime date, string formattedValue, int rank)
		{
			this.leaderboardID = leaderboardID; this.value = value; this.userID = userID;
			this.date = date; this.formattedValue = formattedValue; this.rank = rank;
		}
		public void ReportScore(Action<bool> callback) { (platform ?? Social.Active).ReportScore(value, leaderboardID, callback); }
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public DateTime date { get; private set; }
		public string formattedValue { get; private set; }
		public string userID { get; private set; }
		public int rank { get; private set; }
		public override string ToString() { return "Rank: '" + rank + "' Value: '" + value + "' Category: '" + leaderboardID + "' PlayerID: '" + userID + "' Date: '" + date + "'"; }
	}

	public class Achievement : IAchievement
	{
		internal ISocialPlatform platform;
		internal DateTime reportedAt = DateTime.MinValue;

		public void ReportProgress(Action<bool> callback) { (platform ?? Social.Active).ReportProgress(id, percentCompleted, callback); }
		public string id { get; set; } = "";
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public bool hidden { get { return false; } }
		public DateTime lastReportedDate { get { return reportedAt; } }
		internal Achievement Copy() { return new Achievement { platform = platform, reportedAt = reportedAt, id = id, percentCompleted = percentCompleted }; }
		public override string ToString() { return id + " - " + percentCompleted + " - " + completed + " - " + hidden + " - " + lastReportedDate; }
	}

	public class Leaderboard : ILeaderboard
	{
		internal ISocialPlatform platform;
		internal string[] userFilter = new string[0];
		internal IScore[] scoreList = new IScore[0];
		internal IScore localScore;
		internal uint max;

		public Leaderboard() { id = "Invalid"; range = new Range(1, 10); userScope = UserScope.Global; timeScope = TimeScope.AllTime; }
		public void SetUserFilter(string[] userIDs) { userFilter = userIDs ?? new string[0]; }
		public void LoadScores(Action<bool> callback) { (platform ?? Social.Active).LoadScores(this, callback); }
		public bool loading { get { return false; } }
		public string id { get; set; }
		public UserScope userScope { get; set; }
		public Range range { get; set; }
		public TimeScope timeScope { get; set; }
		public IScore localUserScore { get { return localScore; } }
		public uint maxRange { get { return max; } }
		public IScore[] scores { get { return scoreList; } }
		public string title { get { return id; } }
	}
}
