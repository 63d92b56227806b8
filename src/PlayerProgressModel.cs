using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's saved progress: per level set the next level to complete and, per completed
/// level, its best stars and the UTC time it was first completed; the wallet; the money spent;
/// sessions; dates of the daily reward and of the last friend invite; friends already rewarded
/// for; event rewards claimed; and when named actions were last performed.
/// A null level set name means the current level set (see LevelReference.ResolveLevelSet).
/// Every date is UTC.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class PlayerProgressModel
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelRecord
    {
        [JsonProperty]
        public int Stars;

        [JsonProperty]
        public DateTime? FirstCompletedTime;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LevelSetProgress
    {
        [JsonProperty]
        public int NextLevelToComplete;

        [JsonProperty]
        public Dictionary<int, LevelRecord> Levels = new Dictionary<int, LevelRecord>();
    }

    [JsonProperty("LevelSets")]
    private Dictionary<string, LevelSetProgress> m_levelSets = new Dictionary<string, LevelSetProgress>();

    [JsonProperty("Currency")]
    private Dictionary<PurchaseCurrency, int> m_currency = new Dictionary<PurchaseCurrency, int>();

    [JsonProperty("TrackedPlayerSpendInDollars")]
    private double m_trackedPlayerSpendInDollars;

    [JsonProperty("FirstSessionBeganDateTime")]
    private DateTime m_firstSessionBeganDateTime;

    [JsonProperty("NumberOfSessions")]
    private int m_numberOfSessions;

    [JsonProperty("BeganPlayingBeforeHelpShiftTracking")]
    private bool m_beganPlayingBeforeHelpShiftTracking;

    [JsonProperty("DailyRewardLastClaimedDate")]
    private DateTime m_dailyRewardLastClaimedDate;

    [JsonProperty("LastInvitedFriendsForFreeContinueDate")]
    private DateTime m_lastInvitedFriendsForFreeContinueDate;

    [JsonProperty("FriendsRewardedFor")]
    private List<string> m_friendsRewardedFor = new List<string>();

    [JsonProperty("EventRewardsClaimed")]
    private Dictionary<string, List<string>> m_eventRewardsClaimed = new Dictionary<string, List<string>>();

    [JsonProperty("ActionsPerformed")]
    private Dictionary<string, DateTime> m_actionsPerformed = new Dictionary<string, DateTime>();

    // --- Levels ---

    /// <summary>
    /// The index of the next level to play in the level set: 0 before any level is completed.
    /// </summary>
    public int GetNextLevelToComplete(string levelSet)
    {
        LevelSetProgress levelSetProgress = GetLevelSetProgress(levelSet, false);
        return levelSetProgress != null ? levelSetProgress.NextLevelToComplete : 0;
    }

    /// <summary>
    /// Records a completion of the level: the first one keeps its time, the stars keep the best
    /// result, and completing the next level to play moves it on by one (replaying an earlier
    /// level does not move it).
    /// </summary>
    public void CompleteLevel(LevelReference level, int stars)
    {
        LevelSetProgress levelSetProgress = GetLevelSetProgress(level.GetLevelSet(), true);

        LevelRecord record;
        if (!levelSetProgress.Levels.TryGetValue(level.GetIndex(), out record))
        {
            record = new LevelRecord();
            levelSetProgress.Levels[level.GetIndex()] = record;
        }

        if (!record.FirstCompletedTime.HasValue)
        {
            record.FirstCompletedTime = DateTime.UtcNow;
        }

        record.Stars = Math.Max(record.Stars, stars);

        if (level.GetIndex() >= levelSetProgress.NextLevelToComplete)
        {
            levelSetProgress.NextLevelToComplete = level.GetIndex() + 1;
        }
    }

    /// <summary>
    /// The best stars earned on the level (0 to 3); 0 when it was never completed.
    /// </summary>
    public int GetStarsForLevel(LevelReference level)
    {
        LevelRecord record = GetLevelRecord(level);
        return record != null ? record.Stars : 0;
    }

    /// <summary>
    /// The UTC time the level was first completed; null when it never was.
    /// </summary>
    public DateTime? GetLevelCompletionTime(LevelReference level)
    {
        LevelRecord record = GetLevelRecord(level);
        return record != null ? record.FirstCompletedTime : null;
    }

    /// <summary>
    /// True once any level of any level set has been completed.
    /// </summary>
    public bool GetHasCompletedAnyLevel()
    {
        foreach (LevelSetProgress levelSetProgress in m_levelSets.Values)
        {
            if (levelSetProgress.NextLevelToComplete > 0 || levelSetProgress.Levels.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    private LevelRecord GetLevelRecord(LevelReference level)
    {
        if (level == null)
        {
            return null;
        }

        LevelSetProgress levelSetProgress = GetLevelSetProgress(level.GetLevelSet(), false);
        if (levelSetProgress == null)
        {
            return null;
        }

        LevelRecord record;
        levelSetProgress.Levels.TryGetValue(level.GetIndex(), out record);
        return record;
    }

    private LevelSetProgress GetLevelSetProgress(string levelSet, bool create)
    {
        string key = LevelReference.ResolveLevelSet(levelSet);

        LevelSetProgress levelSetProgress;
        if (!m_levelSets.TryGetValue(key, out levelSetProgress) && create)
        {
            levelSetProgress = new LevelSetProgress();
            m_levelSets[key] = levelSetProgress;
        }

        return levelSetProgress;
    }

    // --- Wallet ---

    /// <summary>
    /// The amount of the currency the player owns (0 when none was ever given).
    /// </summary>
    public int GetCurrency(PurchaseCurrency currency)
    {
        int amount;
        return m_currency.TryGetValue(currency, out amount) ? amount : 0;
    }

    public void SetCurrency(PurchaseCurrency currency, int amount)
    {
        m_currency[currency] = amount;
    }

    // --- Spend ---

    /// <summary>
    /// Real money spent by the player, in dollars.
    /// </summary>
    public double TrackedPlayerSpendInDollars
    {
        get
        {
            return m_trackedPlayerSpendInDollars;
        }
    }

    public void TrackPlayerSpend(double dollars)
    {
        m_trackedPlayerSpendInDollars += dollars;
    }

    // --- Sessions ---

    public DateTime FirstSessionBeganDateTime
    {
        get
        {
            return m_firstSessionBeganDateTime;
        }
    }

    public int NumberOfSessions
    {
        get
        {
            return m_numberOfSessions;
        }
    }

    /// <summary>
    /// True for a player whose save had progress before sessions were first counted.
    /// </summary>
    public bool BeganPlayingBeforeHelpShiftTracking
    {
        get
        {
            return m_beganPlayingBeforeHelpShiftTracking;
        }
    }

    /// <summary>
    /// Counts a new session. The first counted session records its time; if the save already had
    /// progress by then, the player is marked as having begun before the tracking.
    /// </summary>
    public void BeginNewSession(DateTime utcNow)
    {
        if (m_numberOfSessions == 0 && m_firstSessionBeganDateTime == default(DateTime))
        {
            m_firstSessionBeganDateTime = utcNow;
            m_beganPlayingBeforeHelpShiftTracking = GetHasCompletedAnyLevel();
        }

        m_numberOfSessions++;
    }

    // --- Dates ---

    public DateTime DailyRewardLastClaimedDate
    {
        get
        {
            return m_dailyRewardLastClaimedDate;
        }
        set
        {
            m_dailyRewardLastClaimedDate = value;
        }
    }

    public DateTime LastInvitedFriendsForFreeContinueDate
    {
        get
        {
            return m_lastInvitedFriendsForFreeContinueDate;
        }
        set
        {
            m_lastInvitedFriendsForFreeContinueDate = value;
        }
    }

    // --- Friends ---

    public void MarkFriendAsRewardedFor(string friendObjectId)
    {
        if (!m_friendsRewardedFor.Contains(friendObjectId))
        {
            m_friendsRewardedFor.Add(friendObjectId);
        }
    }

    public bool HasFriendBeenRewardedFor(string friendObjectId)
    {
        return m_friendsRewardedFor.Contains(friendObjectId);
    }

    // --- Event rewards ---

    public bool HasEventRewardBeenClaimed(string eventName, string rewardId)
    {
        List<string> claimed;
        return m_eventRewardsClaimed.TryGetValue(eventName, out claimed) && claimed.Contains(rewardId);
    }

    public void SetEventRewardClaimed(string eventName, string rewardId)
    {
        List<string> claimed;
        if (!m_eventRewardsClaimed.TryGetValue(eventName, out claimed))
        {
            claimed = new List<string>();
            m_eventRewardsClaimed[eventName] = claimed;
        }

        if (!claimed.Contains(rewardId))
        {
            claimed.Add(rewardId);
        }
    }

    // --- Actions performed ---

    /// <summary>
    /// The UTC time the named action was last performed; null when it never was.
    /// </summary>
    public DateTime? GetActionPerformedTime(string actionKey)
    {
        DateTime time;
        return m_actionsPerformed.TryGetValue(actionKey, out time) ? time : (DateTime?)null;
    }

    public void SetActionPerformedTime(string actionKey, DateTime utcTime)
    {
        m_actionsPerformed[actionKey] = utcTime;
    }
}
