using System;
using System.Collections.Generic;
using Newtonsoft.Json;

// The saved boost state: free continues, recharge end times (UTC) and permanent upgrades.
[JsonObject(MemberSerialization.OptIn)]
public class PlayerBoostModel
{
    [JsonProperty("FreeContinues")]
    private int m_freeContinues;

    [JsonProperty("RechargeFinishTimes")]
    private Dictionary<BoostType, DateTime> m_rechargeFinishTimes = new Dictionary<BoostType, DateTime>();

    [JsonProperty("PermanentUpgrades")]
    private HashSet<string> m_permanentUpgrades = new HashSet<string>();

    public int FreeContinues
    {
        get
        {
            return m_freeContinues;
        }
        set
        {
            m_freeContinues = value;
        }
    }

    // Null when not recharging; zero or less once the recharge time has passed.
    public TimeSpan? TimeForBoostToFinishRecharging(BoostType boostType)
    {
        DateTime finishTime;
        if (m_rechargeFinishTimes.TryGetValue(boostType, out finishTime))
        {
            return finishTime - DateTime.UtcNow;
        }

        return null;
    }

    // Called when a boost is used (by the game's in-game boost use, which this project lacks).
    public void SetBoostRechargeFinishTime(BoostType boostType, DateTime utcFinishTime)
    {
        m_rechargeFinishTimes[boostType] = utcFinishTime;
    }

    public bool GetHasPurchasedPermanentUpgrade(string upgradeId)
    {
        return m_permanentUpgrades.Contains(upgradeId);
    }

    public void SetHasPurchasedPermanentUpgrade(bool hasPurchased, string upgradeId)
    {
        if (hasPurchased)
        {
            m_permanentUpgrades.Add(upgradeId);
        }
        else
        {
            m_permanentUpgrades.Remove(upgradeId);
        }
    }
}
