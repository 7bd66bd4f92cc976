namespace GoogleMobileAds.Api
{
    // Ad targeting information enumerations used to set an ad for specific consumer gender.
    public enum Gender
    {
        /// <summary>
        /// Unknown comes first, so it is the default value, zero.
        /// </summary>
        Unknown,

        Male,

        Female
    }
}
