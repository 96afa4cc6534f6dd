using GoogleMobileAds.Api;

/// <summary>
/// Keeps the banner and the interstitial across scenes.
/// </summary>
public class AdmobManager {

	// Google's published test ad units; the game's own ids are not in the code.
	private const string BannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
	private const string InterstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";

	private static AdmobManager instance;

	public static AdmobManager Instance {
		get {
			if (instance == null)
				instance = new AdmobManager ();
			return instance;
		}
	}

	public BannerView BannerView { get; private set; }
	public InterstitialAd Interstitial { get; private set; }

	public void LoadBanner(){
		BannerView = new BannerView (BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
		BannerView.LoadAd (new AdRequest.Builder ().Build ());
	}

	public void LoadInterstitial(){
		Interstitial = new InterstitialAd (InterstitialAdUnitId);
		Interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

}
