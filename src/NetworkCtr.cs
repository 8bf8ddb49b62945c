/*
 * Sets up the game's online services when load is called: Play Games sign-in with saved games,
 * Facebook init, Firebase message handlers and a login analytics event. If the PlayerPrefs flag
 * GameLoad._ADS equals 1, it also requests a bottom banner and an interstitial. The ad objects
 * live in static fields, so the static helpers and other scripts share one banner and one
 * interstitial. After each close, the interstitial requests a fresh ad, so ShowInterstitial
 * usually finds one ready.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.Messaging;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using Facebook.Unity;

public class NetworkCtr : MonoBehaviour {
    public static InterstitialAd interstitial;
    public static BannerView bannerView;
    private static NetworkCtr instance;
    /// <summary>
    /// Returns the component that Awake stored, so callers reach the scene's NetworkCtr without
    /// holding a reference to it.
    /// </summary>
    public static NetworkCtr Instance {
        get {
            if (instance == null) {
                instance = new NetworkCtr();
            }

            return instance;
        }
    }
    private void Awake() {
        instance = this;
        // Reallocates the static cloudData01 with 14 empty slots, which drops any values that were
        // written before this object woke.
        cloudData01 = new string[14];
    }

    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    /// <summary>
    /// Sign-in runs first so the Social calls below can use Play Games. Ads load only when the
    /// stored flag is 1. GameLoad.adsLoad then records that the ads were requested.
    /// </summary>
    public void load() {
        SignIn();
        FB.Init(null, null, null);
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        if (PlayerPrefs.GetInt(GameLoad._ADS) == 1) {
            RequestInterstitial();
            RequestBanner();
            GameLoad.adsLoad = true;
        }
    }
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
    }
    #region //GG Ser
    /// <summary>
    /// Registers a saved-games config and activates Play Games as the Social platform, so
    /// Social.localUser, ReportScore and ShowLeaderboardUI route to it. The authentication result
    /// is ignored.
    /// </summary>
    public void SignIn() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        // ACTIVATE!
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => {
        });
    }
    /// <summary>
    /// Sends the score without checking sign-in and ignores the callback result.
    /// </summary>
    public static void AddScoreToLeaderboard(string leaderboardId, long score) {
        Social.ReportScore(score, leaderboardId, (bool success) => {

        });
    }
    /// <summary>
    /// Logs "view_leadbord" with percent 1 and opens the leaderboard, but only when
    /// FScript.checkConnect() returns true.
    /// </summary>
    public static void ShowLeaderboardsUI() {
        if (FScript.checkConnect()) {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("view_leadbord", "percent", 1);
            Social.ShowLeaderboardUI();
        }
    }
    #endregion
    #region //GG ADS
    public static string[] cloudData01 = new string[14];
    public void RequestBanner() {
        ///app prodution
        string adUnitId = "BANNER_AD_UNIT_ID";
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }
    /// <summary>
    /// Destroys the previous interstitial before replacing it, then hooks the close handler on the
    /// new one. A close therefore leads to RequestInterstitial and a fresh load.
    /// </summary>
    public void RequestInterstitial() {
        ///app prodution
        string adUnitId = "INTERSTITIAL_AD_UNIT_ID";
        if (interstitial != null) {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        interstitial.OnAdClosed += OnInterstitialClosed;
    }
    void OnInterstitialClosed(object sender, EventArgs args) {
        RequestInterstitial();
    }
    /// <summary>
    /// Needs the interstitial created by RequestInterstitial, which load does when the flag is 1.
    /// If no ad has loaded yet, it requests another instead of showing anything.
    /// </summary>
    public void ShowInterstitial() {
        if (PlayerPrefs.GetInt(GameLoad._ADS) == 1 && FScript.checkConnect()) {
            if (interstitial.IsLoaded()) {
                interstitial.Show();
            } else {
                RequestInterstitial();
            }
        }
    }
    #endregion

    #region//cloud data
    bool isSaving;
    #endregion 
}
