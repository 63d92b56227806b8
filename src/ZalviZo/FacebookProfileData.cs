namespace ZalviZo
{
    /// <summary>
    /// The fields of a Facebook profile that the game uses.
    /// </summary>
    public class FacebookProfileData
    {
        /// <summary>
        /// The Facebook user id.
        /// </summary>
        public string RawId { get; private set; }

        public FacebookProfileData(string rawId)
        {
            RawId = rawId;
        }
    }
}
