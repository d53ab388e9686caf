/*
 * Reports the local player's scores (GamePlayer.PlayerId and PlayerName) to the leaderboards of the
 * game's backend through LeaderboardManager, keeping the biggest score. Reports are sent one at a
 * time in the order made; while the device is offline they wait, and a failed report is sent again
 * up to three times, two seconds apart.
 */
using System.Collections.Generic;
using UnityEngine;

public class SolnoLioLeaderboards : MonoBehaviorSingletonCreate<SolnoLioLeaderboards>
{
	private const int MAX_ATTEMPTS = 3;
	private const float WAIT_TIME_BETWEEN_ATTEMPTS = 2.0f;

	private class Report
	{
		public string playerId;
		public string playerAlias;
		public string lbId;
		public int score;
		public int level;
		public int attempt;
	};

	private Queue<Report> queue = new Queue<Report>();
	private Report current;
	private bool sending;
	private float nextTry;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Reports the local player's score, at the player's level, to the leaderboard.
	/// </summary>
	public void ReportScore(string lbId, int score, int level)
	{
		string playerId = GamePlayer.PlayerId;
		if (string.IsNullOrEmpty(playerId))
		{
			Debug.LogWarning("[SolnoLio] The score is not reported: the player has no id yet");
			return;
		}

		Report report = new Report();
		report.playerId = playerId;
		report.playerAlias = GamePlayer.PlayerName;
		report.lbId = lbId;
		report.score = score;
		report.level = level;
		report.attempt = 0;
		queue.Enqueue(report);
	}

	void Update()
	{
		if (sending)
		{
			return;
		}

		if (current == null)
		{
			if (queue.Count == 0)
			{
				return;
			}

			current = queue.Dequeue();
			nextTry = Time.realtimeSinceStartup;
		}

		if (Time.realtimeSinceStartup < nextTry)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			nextTry = Time.realtimeSinceStartup + WAIT_TIME_BETWEEN_ATTEMPTS;
			return;
		}

		sending = true;
		LeaderboardManager.Instance.ReportScore(current.playerId, current.playerAlias, current.lbId, current.score, current.level,
		                                        ScoreOverride.BIGGEST_SCORE, OnReportScoreRes);
	}

	private void OnReportScoreRes(bool res, string str)
	{
		sending = false;
		if (current == null)
		{
			return;
		}

		if (res)
		{
			current = null;
			return;
		}

		current.attempt++;
		if (current.attempt >= MAX_ATTEMPTS)
		{
			Debug.Log(string.Format("[SolnoLio] The score {0} on {1} is dropped after {2} attempts. Last error: {3}",
			                        current.score, current.lbId, current.attempt, str));
			current = null;
		}
		else
		{
			nextTry = Time.realtimeSinceStartup + WAIT_TIME_BETWEEN_ATTEMPTS;
		}
	}
}
