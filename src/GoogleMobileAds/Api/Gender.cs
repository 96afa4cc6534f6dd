namespace GoogleMobileAds.Api
{
    // Defines the gender constants.
    public enum Gender
    {
        /// <summary>
        /// Unknown is the zero value, so a default Gender reads as Unknown.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
