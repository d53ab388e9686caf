/*
 * What the next run starts with, kept in static fields so that it survives the scene loads between
 * the menus and the game: the location and difficulty, the game mode with the mob or versus match
 * that goes with it, and whether the run starts with the tutorial.
 *
 * SelectLocation commits a normal run: it drops any mob or versus selection and the tutorial flag,
 * which the play buttons set again after it when the tutorial is due. SelectMob and the versus
 * selections switch to their mode and drop the others. LocationChanged stays set from the first
 * selection of a different location until ResetLocationChangedFlag, so a game already running in
 * the old location knows it has to load the level again.
 */
using UnityEngine;

public static class LevelStartPreferences
{
	static LocationType location = LocationType.FrozenLane;
	static DifficultyType difficulty = DifficultyType.Easy;
	static GameMode gameMode = GameMode.Normal;
	static bool locationChanged;
	static bool startTutorial;

	static FredMobData mobData;
	static VersusData versusData;
	static SocialUserFriend multiplayerSendMatchFriend;
	static VersusMultiplayerMatchData matchData;

	public static LocationType Location
	{
		get { return location; }
	}

	public static DifficultyType Difficulty
	{
		get { return difficulty; }
	}

	public static GameMode GameMode
	{
		get { return gameMode; }
	}

	public static bool LocationChanged
	{
		get { return locationChanged; }
	}

	public static bool StartTutorial
	{
		get { return startTutorial; }
	}

	/// <summary>
	/// The mob chosen for a Mob run; null in every other mode.
	/// </summary>
	public static FredMobData MobData
	{
		get { return mobData; }
	}

	/// <summary>
	/// The versus chosen for a single player run or a multiplayer match sent to a friend; null
	/// otherwise.
	/// </summary>
	public static VersusData VersusData
	{
		get { return versusData; }
	}

	/// <summary>
	/// The friend a multiplayer match is sent to.
	/// </summary>
	public static SocialUserFriend MultiplayerSendMatchFriend
	{
		get { return multiplayerSendMatchFriend; }
	}

	/// <summary>
	/// The received match a multiplayer reply is played against.
	/// </summary>
	public static VersusMultiplayerMatchData MatchData
	{
		get { return matchData; }
	}

	#region Normal runs
	public static void SelectLocation(LocationType newLocation, DifficultyType newDifficulty)
	{
		if (newLocation != location)
		{
			locationChanged = true;
		}
		location = newLocation;
		difficulty = newDifficulty;

		ClearMob();
		ClearVersus();
		gameMode = GameMode.Normal;
		startTutorial = false;
	}

	/// <summary>
	/// A normal run in the current location that starts with the tutorial.
	/// </summary>
	public static void SelectTutorial()
	{
		ClearMob();
		ClearVersus();
		gameMode = GameMode.Normal;
		startTutorial = true;
	}

	public static void SetStartTutorialFlag()
	{
		startTutorial = true;
	}

	public static void ResetStartTutorialFlag()
	{
		startTutorial = false;
	}

	public static void ResetLocationChangedFlag()
	{
		locationChanged = false;
	}
	#endregion

	#region Mob
	public static void SelectMob(FredMobData mob)
	{
		ClearVersus();
		mobData = mob;
		gameMode = GameMode.Mob;
		startTutorial = false;
	}

	public static bool IsMobActive()
	{
		return gameMode == GameMode.Mob;
	}

	/// <summary>
	/// Drops the chosen mob; a Mob run becomes a normal one.
	/// </summary>
	public static void ClearMob()
	{
		mobData = null;
		if (gameMode == GameMode.Mob)
		{
			gameMode = GameMode.Normal;
		}
	}
	#endregion

	#region Versus
	public static void SelectVersusSinglerPlayer(VersusSinglePlayerData versus)
	{
		SelectVersus(GameMode.VersusSinglePlayer, versus, null, null);
	}

	public static void SelectVersusMultiplayerSendMatch(VersusMultiplayerData versus, SocialUserFriend friend)
	{
		SelectVersus(GameMode.VersusMultiplayerSendMatch, versus, friend, null);
	}

	/// <summary>
	/// The versus itself is rebuilt from the match by the versus manager.
	/// </summary>
	public static void SelectVersusMultiplayerReplyMatch(VersusMultiplayerMatchData match)
	{
		SelectVersus(GameMode.VersusMultiplayerReplyMatch, null, null, match);
	}

	public static bool IsVersusActive()
	{
		return gameMode == GameMode.VersusSinglePlayer
			|| gameMode == GameMode.VersusMultiplayerSendMatch
			|| gameMode == GameMode.VersusMultiplayerReplyMatch;
	}

	/// <summary>
	/// Drops the chosen versus and match; a versus run becomes a normal one.
	/// </summary>
	public static void ClearVersus()
	{
		versusData = null;
		multiplayerSendMatchFriend = null;
		matchData = null;
		if (IsVersusActive())
		{
			gameMode = GameMode.Normal;
		}
	}

	static void SelectVersus(GameMode mode, VersusData versus, SocialUserFriend friend, VersusMultiplayerMatchData match)
	{
		ClearMob();
		versusData = versus;
		multiplayerSendMatchFriend = friend;
		matchData = match;
		gameMode = mode;
		startTutorial = false;
	}
	#endregion
}
