using System;

/// <summary>
/// The player's accounts: logs the player in to Facebook.
/// </summary>
public class UserManager : Singleton<UserManager>
{
    /// <summary>
    /// Starts the Facebook log-in (asking for publish permissions too when withPublishPermissions,
    /// as sharing a picture needs them). FacebookManager reports it as logging in from this call
    /// on until it ends; onComplete (may be null) receives whether the player is logged in.
    /// </summary>
    public void DoFacebookLogIn(Action<bool> onComplete, bool withPublishPermissions)
    {
        throw new NotImplementedException();
    }
}
