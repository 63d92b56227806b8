using UnityEngine;

// Shows the profile pictures of a few Facebook friends, one portrait a friend; the spare ones hide.
public class FacebookPortraitController : MonoBehaviour
{
    [SerializeField] private FacebookTextureQuadController[] m_portraits;

    public void SetFriends(string[] facebookIds)
    {
        for (int i = 0; i < m_portraits.Length; i++)
        {
            bool used = i < facebookIds.Length;
            m_portraits[i].gameObject.SetActive(used);
            if (used)
            {
                m_portraits[i].SetUp(facebookIds[i]);
            }
        }
    }
}
