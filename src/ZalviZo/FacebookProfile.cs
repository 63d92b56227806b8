/*
 * Holds one FacebookProfileData, fixed by the constructor (which does not check it for null) and
 * read through ProfileData.
 */
namespace ZalviZo
{
    public class FacebookProfile
    {
        private readonly FacebookProfileData m_profileData;

        public FacebookProfile(FacebookProfileData profileData)
        {
            m_profileData = profileData;
        }

        public FacebookProfileData ProfileData
        {
            get { return m_profileData; }
        }
    }
}
