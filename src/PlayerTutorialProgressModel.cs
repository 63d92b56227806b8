using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class PlayerTutorialProgressModel
{
    [JsonProperty("CompletedTutorials")]
    private List<string> m_completedTutorials = new List<string>();

    public bool GetIsTutorialComplete(string tutorialId)
    {
        return m_completedTutorials.Contains(tutorialId);
    }

    public void SetIsTutorialComplete(string tutorialId, bool isComplete)
    {
        if (isComplete)
        {
            if (!m_completedTutorials.Contains(tutorialId))
            {
                m_completedTutorials.Add(tutorialId);
            }
        }
        else
        {
            m_completedTutorials.Remove(tutorialId);
        }
    }
}
