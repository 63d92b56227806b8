/*
 * Conclusions are checked in list order and the first match wins, so more specific ones must come
 * first. Because of OptIn, Json.NET reads and writes only the members marked JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

// A number from JSON: the value of the first conclusion whose conditions all hold, else the default.
[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EligibilityConclusionInt
{
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class Conclusion
    {
        [JsonProperty]
        public List<EligibilityCondition> Conditions;

        [JsonProperty]
        public int Value;

        public bool GetApplies()
        {
            // Null or empty Conditions always apply, because TrueForAll is true on an empty list.
            return Conditions == null || Conditions.TrueForAll(condition => condition.GetIsValid());
        }
    }

    [JsonProperty]
    public int DefaultValue;

    [JsonProperty]
    public List<Conclusion> Conclusions;

    public int GetValue()
    {
        // With DefaultValue 2 and conclusions [failing conditions giving 5, no conditions giving
        // 8], the result is 8. A null list gives 2.
        if (Conclusions != null)
        {
            foreach (Conclusion conclusion in Conclusions)
            {
                if (conclusion.GetApplies())
                {
                    return conclusion.Value;
                }
            }
        }
        return DefaultValue;
    }
}
