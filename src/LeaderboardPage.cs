/*
 * Page type for the pooled slider of LeaderboardScoreData, with no behavior of its own.
 */
using UnityEngine;

public class LeaderboardPage : GUI3DPooledPage<LeaderboardScoreData, LeaderboardPage>
{
}
