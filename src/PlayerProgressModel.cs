/*
 * Serialises only the members marked JsonProperty, under the names given there. Level progress
 * lives in m_levelSets, with one LevelRecord per level index and a NextLevelToComplete cursor;
 * reads never create entries, and only CompleteLevel does. The remaining members are counters,
 * sets and dated records that callers read and overwrite, and BeginNewSession counts sessions and
 * fixes the first session's facts once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

// The player's saved progress, wallet, spend, sessions and dates (all UTC). A null level set name means
// the current set (LevelReference.ResolveLevelSet).
[JsonObject(MemberSerialization.OptIn)]
public class PlayerProgressModel
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelRecord
    {
        /// <summary>
        /// Best star count reached on this level; CompleteLevel only ever raises it.
        /// </summary>
        [JsonProperty]
        public int Stars;

        /// <summary>
        /// Null until the level is first completed, then never changed.
        /// </summary>
        [JsonProperty]
        public DateTime? FirstCompletedTime;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class LevelSetProgress
    {
        /// <summary>
        /// One past the highest level index completed in this set; 0 when none has been completed.
        /// </summary>
        [JsonProperty]
        public int NextLevelToComplete;

        [JsonProperty]
        public Dictionary<int, LevelRecord> Levels = new Dictionary<int, LevelRecord>();
    }

    /// <summary>
    /// Keys are what LevelReference.ResolveLevelSet returns, so a null set name and its resolved
    /// name share one entry.
    /// </summary>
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
    private HashSet<string> m_friendsRewardedFor = new HashSet<string>();

    [JsonProperty("EventRewardsClaimed")]
    private Dictionary<string, HashSet<string>> m_eventRewardsClaimed = new Dictionary<string, HashSet<string>>();

    [JsonProperty("ActionsPerformed")]
    private Dictionary<string, DateTime> m_actionsPerformed = new Dictionary<string, DateTime>();

    public int GetNextLevelToComplete(string levelSet)
    {
        LevelSetProgress levelSetProgress = GetLevelSetProgress(levelSet, false);
        // An unknown set reads as 0 without an entry being added.
        return levelSetProgress != null ? levelSetProgress.NextLevelToComplete : 0;
    }

    // The first completion keeps its time, the stars the best; completing the next level moves it on.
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

        // Stars of 3 followed by 1 leave 3; a lower result never lowers the record.
        record.Stars = Math.Max(record.Stars, stars);

        // Example: with NextLevelToComplete at 4, completing level 2 leaves it at 4, completing
        // level 4 makes it 5, and completing level 7 makes it 8, so levels can be skipped over.
        if (level.GetIndex() >= levelSetProgress.NextLevelToComplete)
        {
            levelSetProgress.NextLevelToComplete = level.GetIndex() + 1;
        }
    }

    public int GetStarsForLevel(LevelReference level)
    {
        LevelRecord record = GetLevelRecord(level);
        return record != null ? record.Stars : 0;
    }

    public DateTime? GetLevelCompletionTime(LevelReference level)
    {
        LevelRecord record = GetLevelRecord(level);
        return record != null ? record.FirstCompletedTime : null;
    }

    /// <summary>
    /// True once any set has its cursor past 0 or holds a level record; an empty set entry alone
    /// does not count.
    /// </summary>
    private bool GetHasCompletedAnyLevel()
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

    /// <summary>
    /// Null when either the set or the level index has no entry; GetStarsForLevel and
    /// GetLevelCompletionTime turn that into 0 and null.
    /// </summary>
    private LevelRecord GetLevelRecord(LevelReference level)
    {
        LevelSetProgress levelSetProgress = GetLevelSetProgress(level.GetLevelSet(), false);
        if (levelSetProgress == null)
        {
            return null;
        }

        LevelRecord record;
        levelSetProgress.Levels.TryGetValue(level.GetIndex(), out record);
        return record;
    }

    /// <summary>
    /// With create false, a missing set yields null; with create true, a new empty set is stored
    /// under the resolved key and returned.
    /// </summary>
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

    public int GetCurrency(PurchaseCurrency currency)
    {
        int amount;
        // A currency that was never set reads as 0.
        return m_currency.TryGetValue(currency, out amount) ? amount : 0;
    }

    public void SetCurrency(PurchaseCurrency currency, int amount)
    {
        // Overwrites the stored amount as given, with no bounds check.
        m_currency[currency] = amount;
    }

    public double TrackedPlayerSpendInDollars
    {
        get
        {
            return m_trackedPlayerSpendInDollars;
        }
    }

    public void TrackPlayerSpend(double dollars)
    {
        // Adds to the running total; a negative value lowers it.
        m_trackedPlayerSpendInDollars += dollars;
    }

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

    public bool BeganPlayingBeforeHelpShiftTracking
    {
        get
        {
            return m_beganPlayingBeforeHelpShiftTracking;
        }
    }

    public void BeginNewSession(DateTime utcNow)
    {
        // Only a model with no sessions counted and no first date set takes this branch, so the
        // first date and m_beganPlayingBeforeHelpShiftTracking are fixed once. The flag is true
        // when that model already holds completed levels.
        if (m_numberOfSessions == 0 && m_firstSessionBeganDateTime == default(DateTime))
        {
            m_firstSessionBeganDateTime = utcNow;
            m_beganPlayingBeforeHelpShiftTracking = GetHasCompletedAnyLevel();
        }

        // Counted on every call; SaveData calls this once in Awake.
        m_numberOfSessions++;
    }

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

    public void MarkFriendAsRewardedFor(string friendObjectId)
    {
        // Set semantics: adding the same id twice keeps one copy.
        m_friendsRewardedFor.Add(friendObjectId);
    }

    public bool HasEventRewardBeenClaimed(string eventName, string rewardId)
    {
        HashSet<string> claimed;
        return m_eventRewardsClaimed.TryGetValue(eventName, out claimed) && claimed.Contains(rewardId);
    }

    public void SetEventRewardClaimed(string eventName, string rewardId)
    {
        HashSet<string> claimed;
        // Creates the event's set on its first claim; repeating a claim changes nothing.
        if (!m_eventRewardsClaimed.TryGetValue(eventName, out claimed))
        {
            claimed = new HashSet<string>();
            m_eventRewardsClaimed[eventName] = claimed;
        }

        claimed.Add(rewardId);
    }

    public DateTime? GetActionPerformedTime(string actionKey)
    {
        DateTime time;
        return m_actionsPerformed.TryGetValue(actionKey, out time) ? time : (DateTime?)null;
    }

    public void SetActionPerformedTime(string actionKey, DateTime utcTime)
    {
        // Keeps only the latest time for each key.
        m_actionsPerformed[actionKey] = utcTime;
    }
}
