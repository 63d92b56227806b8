using System.Collections.Generic;
using UnityEngine;

// Shows the friends who are at a level node: the first one's name (and how many more) and portraits.
public class FriendMapDisplay : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_namesText;

    // Optional.
    [SerializeField]
    private FacebookPortraitController m_portraits;

    public void DisplayFriends(List<PlayerStatusModel> friendStatusModels)
    {
        m_namesText.text = friendStatusModels[0].PlayerName + (friendStatusModels.Count > 1 ? " +" + (friendStatusModels.Count - 1) : "");
        if (m_portraits != null)
        {
            m_portraits.SetFriends(friendStatusModels.ConvertAll(f => f.FacebookId).ToArray());
        }
    }
}
