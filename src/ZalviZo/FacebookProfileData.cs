namespace ZalviZo
{
    public class FacebookProfileData
    {
        public string RawId { get; private set; }

        public FacebookProfileData(string rawId)
        {
            RawId = rawId;
        }
    }
}
