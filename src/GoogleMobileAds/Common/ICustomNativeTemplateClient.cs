/*
 * Gives access to a loaded custom template ad: its template ID, its text and image assets by key,
 * and click and impression reporting.
 */
using GoogleMobileAds.Api;

using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
