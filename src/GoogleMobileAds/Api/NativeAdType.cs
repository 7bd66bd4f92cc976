namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad is an ad that's presented to the user as a UI component native to the Unity UI.
    ///
    /// The format of each NativeAd is configured on the AdMob front end and loaded in as assets.
    /// Currently the only supported format is the CustomTemplate.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The CustomTemplate native ad type.
        /// </summary>
        CustomTemplate
    }
}
