namespace ZalviZo
{
    /// <summary>
    /// The logged-in player's Facebook profile.
    /// </summary>
    public class FacebookProfile
    {
        public FacebookProfileData ProfileData { get; private set; }

        public FacebookProfile(FacebookProfileData profileData)
        {
            ProfileData = profileData;
        }
    }
}
