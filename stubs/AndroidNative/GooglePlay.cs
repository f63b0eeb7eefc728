// Stand-in for Stan's Android Native Play Games services: Connect signs the local player in; scores and achievements are kept in memory and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_CONNECTED, STATE_CONNECTING, STATE_DISCONNECTED }
public enum GPBoardTimeSpan { ALL_TIME, TODAY, WEEK }
public enum GPCollectionType { GLOBAL, FRIENDS }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayConnection
{
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };

    static readonly GooglePlayConnection instance = new GooglePlayConnection();
    public static GooglePlayConnection Instance { get { return instance; } }

    internal static void Reset()
    {
        state = GPConnectionState.STATE_DISCONNECTED;
        ActionConnectionResultReceived = delegate { };
        ActionPlayerDisconnected = delegate { };
    }

    public void Connect()
    {
        if (state == GPConnectionState.STATE_CONNECTING) return;
        state = GPConnectionState.STATE_CONNECTING;
        // Always succeeds on a later frame with no sign-in screen; a real Play Games sign-in can
        // fail or be cancelled and report IsSuccess false.
        PluginStandIns.Later(() =>
        {
            state = GPConnectionState.STATE_CONNECTED;
            Debug.Log("[PlayGames] Signed in as the local player");
            ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
        });
    }
}

public class GPScore
{
    public long score;
    public string leaderboardId;
}

public class GPLeaderBoard
{
    public string Id;
    public GPScore playerScore;

    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) { return playerScore; }
}

public class GP_LeaderboardResult
{
    public GPLeaderBoard Leaderboard;
    public bool isSuccess;
}

public class GooglePlayManager
{
    /// <summary>Best score submitted per leaderboard id.</summary>
    public static Dictionary<string, long> Scores = new Dictionary<string, long>();
    public static List<string> Achievements = new List<string>();
    public static event Action<GP_LeaderboardResult> ActionScoresListLoaded = delegate { };

    static readonly GooglePlayManager instance = new GooglePlayManager();
    public static GooglePlayManager Instance { get { return instance; } }

    internal static void Reset()
    {
        Scores.Clear();
        Achievements.Clear();
        ActionScoresListLoaded = delegate { };
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        long best;
        if (!Scores.TryGetValue(leaderboardId, out best) || score > best) Scores[leaderboardId] = score;
        Debug.Log("[PlayGames] Score " + score + " submitted to " + leaderboardId);
    }

    public void UnlockAchievement(string achievementId)
    {
        if (!Achievements.Contains(achievementId)) Achievements.Add(achievementId);
        Debug.Log("[PlayGames] Achievement unlocked: " + achievementId);
    }

    public void ShowLeaderBoardById(string leaderboardId) { Debug.Log("[PlayGames] Show leaderboard " + leaderboardId); }
    public void ShowLeaderBoardsUI() { Debug.Log("[PlayGames] Show leaderboards"); }
    public void ShowAchievementsUI() { Debug.Log("[PlayGames] Show achievements"); }

    public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        // Span, collection and maxResults are ignored. The board carries only the best score
        // submitted since the last Reset, or no player score, where Play Games would load the
        // scores around the player from its servers.
        PluginStandIns.Later(() =>
        {
            long best;
            var board = new GPLeaderBoard { Id = leaderboardId };
            if (Scores.TryGetValue(leaderboardId, out best)) board.playerScore = new GPScore { score = best, leaderboardId = leaderboardId };
            ActionScoresListLoaded(new GP_LeaderboardResult { Leaderboard = board, isSuccess = true });
        });
    }
}
