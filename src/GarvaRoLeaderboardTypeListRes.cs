/*
 * The answer of the backend's list of leaderboard definitions: whether it succeeded and the
 * definitions (null when it failed).
 */
using System.Collections.Generic;

public delegate void GarvaRoLeaderboardTypeListRes(bool res, List<LeaderboardType> leaderboardTypes);
