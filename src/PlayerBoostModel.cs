using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's saved boost state: free continues held, when each boost type finishes
/// recharging (UTC), and the permanent upgrades bought.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class PlayerBoostModel
{
    [JsonProperty("FreeContinues")]
    private int m_freeContinues;

    [JsonProperty("RechargeFinishTimes")]
    private Dictionary<BoostType, DateTime> m_rechargeFinishTimes = new Dictionary<BoostType, DateTime>();

    [JsonProperty("PermanentUpgrades")]
    private List<string> m_permanentUpgrades = new List<string>();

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

    /// <summary>
    /// The time left until the boost has recharged: null when it is not recharging, zero or less
    /// once the recharge time has passed.
    /// </summary>
    public TimeSpan? TimeForBoostToFinishRecharging(BoostType boostType)
    {
        DateTime finishTime;
        if (m_rechargeFinishTimes.TryGetValue(boostType, out finishTime))
        {
            return finishTime - DateTime.UtcNow;
        }

        return null;
    }

    /// <summary>
    /// Starts a recharge that ends at the given UTC time.
    /// </summary>
    public void SetBoostRechargeFinishTime(BoostType boostType, DateTime utcFinishTime)
    {
        m_rechargeFinishTimes[boostType] = utcFinishTime;
    }

    /// <summary>
    /// Ends the boost's recharge at once.
    /// </summary>
    public void ClearBoostRecharge(BoostType boostType)
    {
        m_rechargeFinishTimes.Remove(boostType);
    }

    public bool GetHasPurchasedPermanentUpgrade(string upgradeId)
    {
        return m_permanentUpgrades.Contains(upgradeId);
    }

    public void SetHasPurchasedPermanentUpgrade(bool hasPurchased, string upgradeId)
    {
        if (hasPurchased)
        {
            if (!m_permanentUpgrades.Contains(upgradeId))
            {
                m_permanentUpgrades.Add(upgradeId);
            }
        }
        else
        {
            m_permanentUpgrades.Remove(upgradeId);
        }
    }
}
