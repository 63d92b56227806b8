/*
 * Keeps the raw id string given to the constructor, unchanged and read-only, behind RawId.
 */
namespace ZalviZo
{
    public class FacebookProfileData
    {
        private readonly string m_rawId;

        public FacebookProfileData(string rawId)
        {
            m_rawId = rawId;
        }

        public string RawId
        {
            get { return m_rawId; }
        }
    }
}
