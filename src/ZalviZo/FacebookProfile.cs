namespace ZalviZo
{
    public class FacebookProfile
    {
        public FacebookProfileData ProfileData { get; private set; }

        public FacebookProfile(FacebookProfileData profileData)
        {
            ProfileData = profileData;
        }
    }
}
