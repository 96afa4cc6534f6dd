namespace GoogleMobileAds.Api
{
    // Interface to process inapp purchases presented by a custom store product.
    public interface ICustomInAppPurchaseProcessor
    {
        // Initiates bussiness logic to process a user's in-app purchase made via a custom store
        // product, after user consent is collected.
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
