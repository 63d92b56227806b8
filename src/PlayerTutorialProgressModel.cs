/*
 * Keeps the ids of completed tutorials as a set serialised under CompletedTutorials. An id counts
 * as complete exactly while it is in the set, and setting it twice or clearing an absent id
 * changes nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class PlayerTutorialProgressModel
{
    [JsonProperty("CompletedTutorials")]
    private HashSet<string> m_completedTutorials = new HashSet<string>();

    public bool GetIsTutorialComplete(string tutorialId)
    {
        return m_completedTutorials.Contains(tutorialId);
    }

    public void SetIsTutorialComplete(string tutorialId, bool isComplete)
    {
        if (isComplete)
        {
            m_completedTutorials.Add(tutorialId);
        }
        else
        {
            m_completedTutorials.Remove(tutorialId);
        }
    }
}
