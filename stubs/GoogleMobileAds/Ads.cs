// A plain stand-in for Google's mobile ad SDK: it shows no ad and reaches no server. It prints what
// the game asked of it.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("banner loaded");
        }

        public void Show()
        {
            Console.WriteLine("banner shown");
        }

        public void Hide()
        {
            Console.WriteLine("banner hidden");
        }
    }

    /// <summary>
    /// Loaded from LoadAd until it is shown.
    /// </summary>
    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("interstitial loaded");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("interstitial shown");
        }
    }
}
