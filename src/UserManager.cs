using System;
using Facebook.Unity;
using ZalviZo;

// The player's accounts: starts Facebook and logs the player in to it.
public class UserManager : Singleton<UserManager>
{
    private void Start()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    // Publish permissions are needed to post (e.g. a shared picture). onComplete may be null.
    public void DoFacebookLogIn(Action<bool> onComplete, bool withPublishPermissions)
    {
        FacebookManager.Instance.HandleLogInStarted();

        FacebookDelegate<ILoginResult> callback = result =>
        {
            FacebookManager.Instance.HandleLogInFinished(FB.IsLoggedIn);

            if (onComplete != null)
            {
                onComplete(FB.IsLoggedIn);
            }
        };

        if (withPublishPermissions)
        {
            FB.LogInWithPublishPermissions(new[] { "publish_actions" }, callback);
        }
        else
        {
            FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, callback);
        }
    }
}
