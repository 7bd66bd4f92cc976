using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
/// <summary>
/// Keeps one ad manager alive across scene reloads; other scripts reach it through the static
/// instance field.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;
    BannerView bannerView;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;
    void Awake()
    {
        MakeSingleton();
    }
    void MakeSingleton()
    {
        // A second copy made when the scene reloads destroys itself, so ad objects and event
        // handlers are never created twice.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    /// <summary>
    /// The rewarded video is requested first, then the interstitial, then the banner; each one
    /// loads asynchronously.
    /// </summary>
    void Start()
    {
        CreatRewardVideo();
        RequestInterstitial();
        RequestBanner();
    }
    public void RequestBanner()
    {
        this.bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += this.HandleAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.OnAdOpening += this.HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += this.HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }
    /// <summary>
    /// Does nothing until RequestBanner has created the banner view.
    /// </summary>
    public void ShowBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Show();
        }
    }
    public void HideBanner()
    {
        if (this.bannerView != null)
        {
            this.bannerView.Hide();
        }
    }
    /// <summary>
    /// RewardBasedVideoAd.Instance is shared, so its handlers are added only once; the singleton
    /// guard keeps this from running again after a reload.
    /// </summary>
    void CreatRewardVideo()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;


        RequestRewardedVideo();
    }
    /// <summary>
    /// Like the banner and the interstitial, the video loads from its own ad unit id.
    /// </summary>
    private void RequestRewardedVideo()
    {
        // Create empty ad request.
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }
    #region Banner callback handlers
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion
    /// <summary>
    /// When no video is ready, this only starts a new request and shows nothing, so the caller gets
    /// no feedback from this call.
    /// </summary>
    public void ShowVideoReward()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            this.RequestRewardedVideo();
        }
    }
    #region RewardedAds callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {

    }
    /// <summary>
    /// Each failed load requests again right away, with no delay or retry limit.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {

    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {

    }

    /// <summary>
    /// Requests the next video as soon as one closes, so another is loading in the background.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        RequestRewardedVideo();
    }

    /// <summary>
    /// The reward event is received here, but no reward is given to the game.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {

    }
    #endregion
    /// <summary>
    /// Each call builds a new InterstitialAd and adds handlers to it; the object it replaces is
    /// destroyed first, so old ads and their handlers do not pile up.
    /// </summary>
    void RequestInterstitial()
    {
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;

        this.interstitial.LoadAd(request);
    }
    /// <summary>
    /// The next interstitial is requested whether or not one was shown, so a later call may find
    /// one ready.
    /// </summary>
    public void ShowInterstitial()
    {
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();

            RequestInterstitial();
        }
        else
        {
            RequestInterstitial();

        }
    }
    // Called when an ad request has successfully loaded.
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    // Called when an ad request failed to load.
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    // Called when an ad is shown.
    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    // Called when the ad is closed.
    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    // Called when the ad click caused the user to leave the application.
    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");

    }
}
