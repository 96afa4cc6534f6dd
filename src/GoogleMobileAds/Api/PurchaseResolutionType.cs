namespace GoogleMobileAds.Api
{
    // List of parameters that need to passed back on custom purchase callback.
    // Developers needs to pass one of these parameters to the SDK.
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Failure is the zero value, so an unset resolution reads as Failure.
        /// </summary>
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3,
    }
}
