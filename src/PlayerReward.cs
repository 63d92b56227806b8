using System;
using System.Collections;

// A reward: an amount of one reward type (an area's completion, a tutorial step, a totaliser tier).
[Serializable]
public class PlayerReward
{
    public PlayerRewardType m_rewardType;
    public int m_rewardValue;

    // A coroutine, so that it can wait for the world (the wallet) to appear first.
    public IEnumerator AwardReward()
    {
        while (Singleton<CurrencyManager>.Instance == null)
        {
            yield return null;
        }

        PurchaseCurrency currency = m_rewardType == PlayerRewardType.HardCurrency ? PurchaseCurrency.HardCurrency : PurchaseCurrency.SoftCurrency;
        Singleton<CurrencyManager>.Instance.AwardCurrency(currency, m_rewardValue);
        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
    }
}
