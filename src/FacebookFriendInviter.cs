using System;
using System.Collections;

/// <summary>
/// Opens Facebook's dialog for inviting friends to the game.
/// </summary>
public class FacebookFriendInviter : Singleton<FacebookFriendInviter>
{
    /// <summary>
    /// Shows the invite dialog and ends when the player has closed it, whatever the outcome.
    /// </summary>
    public IEnumerator InviteFriendsCoroutine()
    {
        throw new NotImplementedException();
    }
}
