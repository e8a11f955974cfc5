// Stand-in for the Play Games Services plugin (PlayGameServices): a games service kept on this device, with a
// local player who signs in, scores, achievements and saved-game snapshots, all in memory.
using System;
using System.Collections.Generic;
using System.Linq;

public static class PlayGameServices
{
	// Everything the game asked, in order, e.g. "authenticate", "submitScore LEADERBOARD_ID_ONE_WAY 1200".
	public static readonly List<string> calls = new List<string>();
	// Best score per leaderboard id.
	public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	// Unlocked achievement ids, in unlock order.
	public static readonly List<string> achievements = new List<string>();
	// Saved games by name (a test may remove one to make a later load fail).
	public static readonly Dictionary<string, GPGSnapshot> snapshots = new Dictionary<string, GPGSnapshot>();

	// For tests: while true every sign-in attempt fails with signInFailureMessage.
	public static bool signInFails;
	public static string signInFailureMessage = DefaultSignInFailureMessage;
	private const string DefaultSignInFailureMessage = "Sign-in failed: the player could not be signed in to Google Play Games.";

	// The account on this device that signs in.
	public static GPGPlayerInfo deviceAccount = new GPGPlayerInfo("player-0001", "Racer", "https://web.example/avatars/player-0001.png");

	private static GPGPlayerInfo signedInPlayer;
	private static long snapshotClock;

	public static void init(string clientId, bool requestAppState, bool fetchMetadataAfterSignIn, bool pauseWhileShowingViews)
	{
		calls.Add("init " + clientId);
	}

	public static void authenticate()
	{
		calls.Add("authenticate");
		signIn();
	}

	public static void attemptSilentAuthentication()
	{
		calls.Add("attemptSilentAuthentication");
		signIn();
	}

	private static void signIn()
	{
		if (signInFails)
		{
			signedInPlayer = null;
			Console.WriteLine("[games] sign-in failed");
			GPGManager.raiseAuthenticationFailed(signInFailureMessage);
			return;
		}
		signedInPlayer = deviceAccount;
		Console.WriteLine("[games] signed in as " + signedInPlayer.name);
		GPGManager.raiseAuthenticationSucceeded(signedInPlayer.playerId);
	}

	public static bool isSignedIn()
	{
		return signedInPlayer != null;
	}

	public static void signOut()
	{
		calls.Add("signOut");
		if (signedInPlayer == null)
		{
			return;
		}
		signedInPlayer = null;
		Console.WriteLine("[games] signed out");
		GPGManager.raiseUserSignedOut();
	}

	// The signed-in player, or null when nobody is signed in.
	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		calls.Add("getLocalPlayerInfo");
		return signedInPlayer;
	}

	public static void unlockAchievement(string achievementId)
	{
		calls.Add("unlockAchievement " + achievementId);
		if (signedInPlayer == null || achievements.Contains(achievementId))
		{
			return;
		}
		achievements.Add(achievementId);
		Console.WriteLine("[games] achievement unlocked: " + achievementId);
	}

	public static void incrementEvent(string eventId, int steps)
	{
		calls.Add("incrementEvent " + eventId + " " + steps);
	}

	public static void submitScore(string leaderboardId, long score, string scoreTag)
	{
		calls.Add("submitScore " + leaderboardId + " " + score);
		if (signedInPlayer == null)
		{
			return;
		}
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best)
		{
			scores[leaderboardId] = score;
		}
	}

	public static void showLeaderboards()
	{
		calls.Add("showLeaderboards");
		if (!visibleToPlayer("leaderboards"))
		{
			return;
		}
		string list = string.Join(", ", scores.OrderBy(pair => pair.Key, StringComparer.Ordinal).Select(pair => pair.Key + " " + pair.Value));
		Console.WriteLine("[games] leaderboards shown" + (list.Length > 0 ? ": " + list : " (no scores yet)"));
	}

	public static void showAchievements()
	{
		calls.Add("showAchievements");
		if (!visibleToPlayer("achievements"))
		{
			return;
		}
		Console.WriteLine("[games] achievements shown (" + achievements.Count + " unlocked)");
	}

	public static void showQuestList()
	{
		calls.Add("showQuestList");
		if (!visibleToPlayer("quests"))
		{
			return;
		}
		Console.WriteLine("[games] quests shown");
	}

	public static void showStateChangedPopup(string questId)
	{
		calls.Add("showStateChangedPopup " + questId);
		if (!visibleToPlayer("quest popup"))
		{
			return;
		}
		Console.WriteLine("[games] quest completed popup: " + questId);
	}

	// Saves (or replaces) the snapshot of that name; the newest save gets the highest timestamp.
	public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
	{
		calls.Add("saveSnapshot " + snapshotName);
		if (signedInPlayer == null)
		{
			return;
		}
		if (!snapshots.ContainsKey(snapshotName) && !createIfMissing)
		{
			return;
		}
		GPGSnapshotMetadata metadata = new GPGSnapshotMetadata();
		metadata.name = snapshotName;
		metadata.description = description;
		metadata.lastModifiedTimestamp = ++snapshotClock;
		GPGSnapshot snapshot = new GPGSnapshot();
		snapshot.metadata = metadata;
		snapshot.snapshotData = data;
		snapshot.hasDataAvailable = data != null && data.Length > 0;
		snapshots[snapshotName] = snapshot;
	}

	// Loads the snapshot of that name: loadSnapshotSucceededEvent with its data, or loadSnapshotFailedEvent.
	public static void loadSnapshot(string snapshotName)
	{
		calls.Add("loadSnapshot " + snapshotName);
		GPGSnapshot saved;
		if (signedInPlayer == null)
		{
			GPGManager.raiseLoadSnapshotFailed("Not signed in to Google Play Games.");
		}
		else if (snapshotName == null || !snapshots.TryGetValue(snapshotName, out saved))
		{
			GPGManager.raiseLoadSnapshotFailed("No saved game named " + snapshotName + ".");
		}
		else
		{
			GPGManager.raiseLoadSnapshotSucceeded(saved);
		}
	}

	// Shows the saved-games list and plays the player's choice in it: the newest saved game is selected,
	// or, with none saved, a new one is requested (when adding is allowed).
	public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
	{
		calls.Add("showSnapshotList " + title);
		if (!visibleToPlayer("saved games"))
		{
			return;
		}
		Console.WriteLine("[games] saved games list shown: " + title + " (" + snapshots.Count + " saved)");
		GPGSnapshot newest = snapshots.Values.OrderByDescending(s => s.metadata.lastModifiedTimestamp).FirstOrDefault();
		if (newest != null)
		{
			Console.WriteLine("[games] saved game chosen: " + newest.metadata.name);
			GPGManager.raiseSnapshotListUserSelectedSnapshot(newest.metadata);
		}
		else if (allowAddButton)
		{
			Console.WriteLine("[games] new saved game chosen");
			GPGManager.raiseSnapshotListUserRequestedNewSnapshot();
		}
		else
		{
			Console.WriteLine("[games] saved games list closed");
		}
	}

	private static bool visibleToPlayer(string what)
	{
		if (signedInPlayer != null)
		{
			return true;
		}
		Console.WriteLine("[games] " + what + " not shown: not signed in");
		return false;
	}

	// Back to a fresh service: nobody signed in, nothing recorded or saved.
	internal static void Reset()
	{
		calls.Clear();
		scores.Clear();
		achievements.Clear();
		snapshots.Clear();
		signInFails = false;
		signInFailureMessage = DefaultSignInFailureMessage;
		signedInPlayer = null;
		snapshotClock = 0;
	}
}
