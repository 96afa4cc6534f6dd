namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Internal platform contract for one loaded template ad. Image assets come back as raw bytes,
    /// so turning them into a texture is left to the caller.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        // Gets the template ID.
        string GetTemplateId();

        // Returns the byte array of an image asset given its key in the Native Custom Ad Template.
        byte[] GetImageByteArray(string key);

        // Gets list of available assets in the ad.
        List<string> GetAvailableAssetNames();

        // Gets the text corresponding to the given key in the ad.
        string GetText(string key);

        // Performs click for the given asset name in the ad.
        void PerformClick(string assetName);

        // Records an impression for the corresponding native custom template ad.
        void RecordImpression();
    }
}
