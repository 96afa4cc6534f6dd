namespace GoogleMobileAds.Api
{
    // Represents an in-app purchase made with the corresponding custom InAppPurchase store product.
    public interface ICustomInAppPurchase
    {
        // Returns the product ID of the purchase.
        string ProductId { get; }

        // Records resolution regarding an inapp purchase.
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
