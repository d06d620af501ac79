/*
 * Runs the game's AdMob ads from one object that persists across scene loads: a bottom banner, an
 * interstitial and two rewarded videos that both hold the shared RewardBasedVideoAd.Instance.
 * Start initializes the SDK, loads every ad and attaches the video handlers, and each close or
 * reward handler then reloads its own ad so a new one is requested for the next use. The
 * continueVideo flag, set by whichever UserOpt method shows a video, decides whether the gold
 * handlers or the continue handlers act. A continue reward passes from the rewarded event to the
 * closed event through the ContinueEarned PlayerPrefs key, and the closed handler then tells the
 * BeforeGameOver component to grant the second chance. The banner is only created, and the
 * interstitial only shown, while the stored AdsRemoved value is not 99.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using Firebase.Analytics;

public class AdManager : MonoBehaviour
{

    /// <summary>
    /// The first AdManager to wake is kept here, and any later copy destroys its own GameObject, so
    /// one set of ad handlers exists.
    /// </summary>
    private static AdManager instance;

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;
    RewardBasedVideoAd continueWithAdsReward;
    // Both videos are the one shared RewardBasedVideoAd.Instance, so every handler fires for either video. This
    // says which one was shown, so only its own handlers act.
    bool continueVideo;

    bool forOnce = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeps this object alive over scene loads, so the loaded ads and their event
            // subscriptions outlive the scene that created them.
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        // Banner
         RequestBanner();
         RequestInterstitial();

        // Both fields get the same singleton, so all four handlers below are attached to one
        // object and receive every video's events.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        continueWithAdsReward = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        continueWithAdsReward.OnAdRewarded += HandleContinueVideoRewarded;
        continueWithAdsReward.OnAdClosed += HandleContinueVideoClosed;
        RequestRewardBasedVideo();
        RequestContinueBasedVideo();
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        // When AdsRemoved is 99 no banner is created and bannerView stays null, which is why
        // DestroyBanner checks for null.
        if (PlayerPrefs.GetInt("AdsRemoved") != 99)
        {
            bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            // HandleOnAdLoaded hides the banner as soon as it loads, so it stays out of view until
            // showBanner is called.
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
    }
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // A new InterstitialAd is built for each load; the close and leaving handlers destroy the
        // used one before calling this again.
        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdClosed += HandleOnAdClosedInter;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplicationInter;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    private void RequestContinueBasedVideo()
    {
        string adUnitId = "YOUR_CONTINUE_REWARDED_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        continueWithAdsReward.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Returning while continueVideo is set stops the gold video from reloading itself after a
        // continue video closes.
        if (continueVideo) return;


        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (continueVideo) return;
        // Grants 40 gold through the ScoreManager on the object named GameManager, and the same 40
        // is logged to Firebase below.
        GameObject.Find("GameManager").GetComponent<ScoreManager>().addGold((int)40);
        FirebaseAnalytics.LogEvent(
      FirebaseAnalytics.EventEarnVirtualCurrency,
      new Parameter[] {
          new Parameter(FirebaseAnalytics.ParameterValue, 40L),
          new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gold")
        }
        );
        RequestRewardBasedVideo();
    }

    public void HandleContinueVideoClosed(object sender, System.EventArgs args)
    {
        if (!continueVideo) return;
        // ContinueEarned is 1 only if HandleContinueVideoRewarded ran before the video closed;
        // closing early goes to the else branch, which just clears adStarted so the countdown
        // resumes.
        if (PlayerPrefs.GetInt("ContinueEarned") == 1)
        {
            Debug.Log("Continue Earned 1 imiş.");
            // Setting watchingAds while clearing adStarted makes BeforeGameOver's Update run its
            // second-chance branch.
            GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().watchingAds = true;
            Debug.Log("watchingAds " + GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().watchingAds);
            GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().adStarted = false;
            Debug.Log("adStarted " + GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().adStarted);
            FirebaseAnalytics.LogEvent("Watch to Continue", "Reward Video",1);
            // Reset so the next continue video must earn its reward again.
            PlayerPrefs.SetInt("ContinueEarned", 0);
        }
        else
        {
            GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().adStarted = false;
        }

        RequestContinueBasedVideo();
    }

    public void HandleContinueVideoRewarded(object sender, Reward args)
    {
        if (!continueVideo) return;
        // Only records the reward; the closed handler acts on it once the video is dismissed.
        PlayerPrefs.SetInt("ContinueEarned", 1);
    }
    private void HandleOnAdLeavingApplicationInter(object sender, System.EventArgs e)
    {
        interstitial.Destroy();
        RequestInterstitial();
    }

    private void HandleOnAdClosedInter(object sender, System.EventArgs e)
    {
        interstitial.Destroy();
        RequestInterstitial();
    }



    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {

        if (PlayerPrefs.GetInt("AdsRemoved") != 99)
        {
            bannerView.Hide();
        }
    }

    public void hideBanner()
    {
        if (PlayerPrefs.GetInt("AdsRemoved") != 99)
        {
            bannerView.Hide();
        }
        else
        {
            DestroyBanner();
        }
    }

    public void showBanner()
    {
        if (PlayerPrefs.GetInt("AdsRemoved") != 99)
        {
            bannerView.Show();
        }
        else
        {
            DestroyBanner();
        }
    }

    public void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    public void showInterstitial()
    {
        
        // Random.Range(0, 4) returns 0 to 3 and only 2 passes, so a loaded interstitial is shown
        // on about one call in four.
        if (PlayerPrefs.GetInt("AdsRemoved") != 99 &&interstitial.IsLoaded() && Random.Range(0, 4) == 2)
        {
            interstitial.Show();
        }
       
    }

    public void UserOptToWatchAdCoin()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            continueVideo = false;
            rewardBasedVideo.Show();
        }
        else
        {
            // With no coin video ready, the first child of the object tagged noViewTag is switched
            // on instead.
            GameObject.FindGameObjectWithTag("noViewTag").transform.GetChild(0).gameObject.SetActive(true);
        }
        
    }

    public void UserOptToWatchContinueAd()
    {
        if(continueWithAdsReward.IsLoaded())
        {
            continueVideo = true;
            continueWithAdsReward.Show();
        }
        else
        {
            // BeforeGameOver set adStarted before calling here; clearing it when no video is
            // loaded lets its countdown continue.
            GameObject.FindGameObjectWithTag("BeforeGameOver").GetComponent<BeforeGameOver>().adStarted = false;
        }
    }
}
