/*
 * Sends a Facebook app request with localized message and title text, then waits for its callback.
 * Errors are only logged, so callers cannot tell success from failure.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using ZalviZo;

// Opens Facebook's dialog for inviting friends to the game.
public class FacebookFriendInviter : Singleton<FacebookFriendInviter>
{
    [NamedText][SerializeField] private string m_messageTextKey;
    [NamedText][SerializeField] private string m_titleTextKey;

    // Ends once the dialog has answered, whatever the outcome.
    public IEnumerator InviteFriendsCoroutine()
    {
        bool answered = false;
        // The other request arguments are left null or empty. The callback sets answered, and the
        // coroutine checks it every frame.
        FB.AppRequest(GetText(m_messageTextKey), null, null, null, null, "", GetText(m_titleTextKey), result =>
        {
            if (result.Error != null)
            {
                DebugLog.LogWarning("[FacebookFriendInviter] Invite failed: " + result.Error);
            }
            answered = true;
        });

        while (!answered)
        {
            yield return null;
        }
    }

    private static string GetText(string key)
    {
        // An empty key gives empty text without a lookup.
        return string.IsNullOrEmpty(key) ? "" : Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(key);
    }
}
