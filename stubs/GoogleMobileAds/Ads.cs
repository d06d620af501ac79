// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api), with no ad network: an ad loads about a
// second after LoadAd, a shown ad plays for about a second, and its events come on a later frame of the main
// thread. Each prints what the user would see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class Ad
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded;

        protected void Load() => Host.Post(() =>
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }, 1);

        // Plays the ad; it must be loaded again before it shows again.
        protected void Play(string what, Action watched = null)
        {
            Console.WriteLine(what + " plays");
            loaded = false;
            Host.Post(() =>
            {
                watched?.Invoke();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }, 1);
        }
    }

    public class BannerView : Ad
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (!shown)
                Console.WriteLine("Banner ad shown");
            shown = true;
        }

        public void Hide()
        {
            if (shown)
                Console.WriteLine("Banner ad hidden");
            shown = false;
        }

        public void Destroy()
        {
            Console.WriteLine("Banner ad removed");
            shown = false;
        }
    }

    public class InterstitialAd : Ad
    {
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Load();
        public void Show() => Play("Interstitial ad");
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : Ad
    {
        public event EventHandler<Reward> OnAdRewarded;

        // One video for the whole app, as the plugin has: every read hands out the same object. A fresh start of the
        // player (Host.Reset) drops it.
        internal static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        // The viewer watches to the end, so the reward comes before the close.
        public void Show() => Play("Rewarded video", () => OnAdRewarded?.Invoke(this, new Reward()));
    }
}
