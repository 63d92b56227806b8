using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the avatars of the friends who are at a level node.
/// </summary>
public class FriendMapDisplay : MonoBehaviour
{
    public void DisplayFriends(List<PlayerStatusModel> friendStatusModels)
    {
        throw new NotImplementedException();
    }
}
