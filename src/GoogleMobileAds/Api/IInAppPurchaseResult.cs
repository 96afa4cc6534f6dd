namespace GoogleMobileAds.Api
{
    // Represents an in-app purchase made with the corresponding store product.
    public interface IInAppPurchaseResult
    {
        // Returns the product ID of the purchase.
        string ProductId { get; }

        // Must be called once the in-app purchase has been processed.
        void FinishPurchase();
    }
}
