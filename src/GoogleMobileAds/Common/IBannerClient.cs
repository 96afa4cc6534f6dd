namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Internal, so only code in this assembly implements it. LoadAd returns nothing; whether a
    /// load worked is learned only from OnAdLoaded or OnAdFailedToLoad. Opening, closing and
    /// leaving are reported through their own events.
    /// </summary>
    internal interface IBannerClient
    {
        // Called when an ad request loaded an ad.
        event EventHandler<EventArgs> OnAdLoaded;

        // Called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when the banner ad is clicked.
        event EventHandler<EventArgs> OnAdOpening;

        // Called when the user is about to return to the app after tapping on an ad.
        event EventHandler<EventArgs> OnAdClosed;

        // Called when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a banner view.
        void CreateBannerView(
            string adUnitId, AdSize adSize, AdPosition position);

        // Loads an ad.
        void LoadAd(AdRequest request);

        // Shows the banner view on the screen.
        void ShowBannerView();

        // Hides the banner view from the screen.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }
}
