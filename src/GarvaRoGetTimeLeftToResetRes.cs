/*
 * The answer of the backend's leaderboard reset query: whether it succeeded and the time left until
 * the leaderboards are reset.
 */
using System;

public delegate void GarvaRoGetTimeLeftToResetRes(bool res, TimeSpan timeLeft);
