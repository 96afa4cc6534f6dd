namespace GoogleMobileAds.Api
{
    // Interface to process inapp purchases presented by the default store product.
    public interface IDefaultInAppPurchaseProcessor
    {
        // This method is invoked when an InAppPurchaseResult transaction reaches the purchased
        // state.
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        // This method is invoked when an InAppPurchaseResult transaction has reached the purchased
        // state which provides an opportunity to check the validity of bundled and signed purchase
        // data. The valid value should be returned as true and the implemented method must be
        // synchronous otherwise it will be forced to return true. Returning false will abandon
        // InAppPurchaseResult transaction.
        bool IsValidPurchase(string sku);

        // Returns the public key for the Android client as a base64 encoded string.
        string AndroidPublicKey { get; }
    }
}
