namespace GoogleMobileAds.iOS
{
    /// <summary>
    /// Native ad types.
    /// </summary>
    public struct NativeAdTypes
    {
        /// <summary>
        /// <c>true</c> if custom tempate native ad type is supported, <c>false</c> otherwise.
        /// </summary>
        public bool CustomTemplateAd;

        /// <summary>
        /// <c>true</c> if app install native ad type is supported, <c>false</c> otherwise.
        /// </summary>
        public bool AppInstallAd;

        /// <summary>
        /// <c>true</c> if content native ad type is supported, <c>false</c> otherwise.
        /// </summary>
        public bool ContentAd;
    }
}
