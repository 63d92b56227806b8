using System;
using Facebook.Unity;

namespace ZalviZo
{
    /// <summary>
    /// The player's Facebook state: whether a log-in is under way, whether the player is logged in
    /// and the profile read after logging in.
    /// </summary>
    public class FacebookManager : Singleton<FacebookManager>
    {
        /// <summary>
        /// Fired with the new state when the player logs in or out.
        /// </summary>
        public event Action<bool> OnLogInStateChanged;

        private bool m_isLoggingIn;
        private bool m_wasLoggedIn;
        private FacebookProfile m_profile;

        /// <summary>
        /// The logged-in player's profile; null until it has been read.
        /// </summary>
        public FacebookProfile Profile
        {
            get { return m_profile; }
        }

        public bool IsLoggedInToFacebook()
        {
            return FB.IsLoggedIn;
        }

        public bool IsLoggingIn()
        {
            return m_isLoggingIn;
        }

        public bool HasInitialisedProfile()
        {
            return m_profile != null && m_profile.ProfileData != null;
        }

        /// <summary>
        /// Called when a log-in starts; IsLoggingIn is true from here on until HandleLogInFinished.
        /// </summary>
        public void HandleLogInStarted()
        {
            m_isLoggingIn = true;
        }

        /// <summary>
        /// Called when a log-in (or a log-out) ends. OnLogInStateChanged fires when the state
        /// differs from the last one reported; a logged-out player has no profile.
        /// </summary>
        public void HandleLogInFinished(bool isLoggedIn)
        {
            m_isLoggingIn = false;

            if (!isLoggedIn)
            {
                m_profile = null;
            }

            if (isLoggedIn != m_wasLoggedIn)
            {
                m_wasLoggedIn = isLoggedIn;
                if (OnLogInStateChanged != null)
                {
                    OnLogInStateChanged(isLoggedIn);
                }
            }
        }

        /// <summary>
        /// Stores the profile read from Facebook for the logged-in player.
        /// </summary>
        public void SetProfile(FacebookProfile profile)
        {
            m_profile = profile;
        }
    }
}
