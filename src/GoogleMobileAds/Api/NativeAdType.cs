namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type enum.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Represents a custom native template ad type.
        /// </summary>
        CustomTemplate
    }
}
