using System;
using Facebook.Unity;

namespace ZalviZo
{
    // The player's Facebook state: log-in under way, logged in, and the profile read after logging in.
    public class FacebookManager : Singleton<FacebookManager>
    {
        public event Action<bool> OnLogInStateChanged;

        private bool m_isLoggingIn;
        private bool m_isLoggedIn;
        private FacebookProfile m_profile;

        // Null until it has been read.
        public FacebookProfile Profile
        {
            get { return m_profile; }
        }

        // The SDK's session, or the state the last log-in reported.
        public bool IsLoggedInToFacebook()
        {
            return FB.IsLoggedIn || m_isLoggedIn;
        }

        public bool IsLoggingIn()
        {
            return m_isLoggingIn;
        }

        public bool HasInitialisedProfile()
        {
            return m_profile != null && m_profile.ProfileData != null;
        }

        public void HandleLogInStarted()
        {
            m_isLoggingIn = true;
        }

        // The end of a log-in (or a log-out); a logged-out player has no profile.
        public void HandleLogInFinished(bool isLoggedIn)
        {
            m_isLoggingIn = false;

            if (!isLoggedIn)
            {
                m_profile = null;
            }
            else if (m_profile == null)
            {
                FB.API("me?fields=id", HttpMethod.GET, ReadProfile);
            }

            if (isLoggedIn != m_isLoggedIn)
            {
                m_isLoggedIn = isLoggedIn;
                if (OnLogInStateChanged != null)
                {
                    OnLogInStateChanged(isLoggedIn);
                }
            }
        }

        private void ReadProfile(IGraphResult result)
        {
            object id;
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.TryGetValue("id", out id))
            {
                m_profile = new FacebookProfile(new FacebookProfileData((string)id));
            }
        }
    }
}
