using System;
using UnityEngine;

/// <summary>
/// Shows the profile pictures of a few Facebook friends.
/// </summary>
public class FacebookPortraitController : MonoBehaviour
{
    public void SetFriends(string[] facebookIds)
    {
        throw new NotImplementedException();
    }
}
