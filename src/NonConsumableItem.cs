/*
 * Permanent upgrade read from JSON as an upgrade ID plus eligibility conditions. GetIsEligible
 * passes only if every condition is valid, stopping at the first failure, and an empty list counts
 * as eligible. Awarding marks the upgrade purchased in save data and posts two purchase audio
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalviZo;

[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class NonConsumableItem
{
    [JsonProperty]
    public string UpgradeID;

    [JsonProperty]
    public List<EligibilityCondition> EligibilityConditions;

    public bool GetIsEligible()
    {
        bool isEligible = true;

        foreach(EligibilityCondition condition in EligibilityConditions)
        {
            if(!condition.GetIsValid())
            {
                isEligible = false;
                break;
            }
        }
        return isEligible;
    }

    public void AwardNonConsumableItem()
    {
        Singleton<SaveData>.Instance.BoostModel.SetHasPurchasedPermanentUpgrade(true, UpgradeID);

        WingroveAudio.WingroveRoot.Instance.PostEvent("BUYPERMANENT");
        WingroveAudio.WingroveRoot.Instance.PostEvent("BUYPERMANENTMUSICOFF");
    }
}
