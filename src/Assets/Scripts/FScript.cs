/*
 * Drives a rewarded video ad and holds small sound, network and join helpers. Start attaches the
 * reward and close handlers and asks for the first ad, and every close asks for the next one. A
 * reward either calls GamePlay's bomKhiOver or, depending on GamePlay.typeGift, grants one of
 * three random prizes. Each prize is saved straight into PlayerPrefs and announced through
 * PopupCtr.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class FScript : MonoBehaviour
{
    public static FScript instance;
    /// <summary>
    /// Becomes true as soon as a request is sent, before any ad has arrived, and nothing here sets
    /// it back to false.
    /// </summary>
    public static bool load;

    public RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RequestRewardBasedVideo();
    }

    void RequestRewardBasedVideo()
    {
        string adUnitId = "REWARDED_AD_UNIT_ID";
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adUnitId);
        load = true;
    }

    public void ShowRewardBasedVideo()
    {
        // When no ad has loaded yet, nothing happens and no reward follows.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // A typeGift of 0 rescues the lost game, and any other value gives a random prize instead.
        if (GamePlay.instance.typeGift == 0)
        {
            GamePlay.instance.bomKhiOver();
        }
        else
        {
            // Range(0, 3) yields 0, 1 or 2: 0 gives a bomb, 1 gives a lucky star, and 2 falls to
            // default for 500 coins, each about one time in three.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    PlayerPrefs.SetInt(GameLoad._BOMB, PlayerPrefs.GetInt(GameLoad._BOMB) + 1);
                    GamePlay.instance.setTx(2);
                    PopupCtr.instance.callNotifyPn("You receive 1 item bomb!");
                    break;
                case 1:
                    PlayerPrefs.SetInt(GameLoad._LUCKY_STAR, PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) + 1);
                    GamePlay.instance.setTx(1);
                    PopupCtr.instance.callNotifyPn("You receive 1 item Lucky Star!");
                    break;
                default:
                    PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + 500);
                    GamePlay.instance.setTx(4);
                    PopupCtr.instance.callNotifyPn("You receive 500 coin!");
                    break;
            }
            GamePlay.instance.setAtBtVD(true);
        }
    }

    public static void _play(AudioClip clip)
    {
        // Effects play only while the sound setting is 2 or more, and GameLoad gives new players
        // 3.
        if (PlayerPrefs.GetInt(GameLoad._SOUND) >= 2)
        {
            AudioCtr.instance.audioSource.PlayOneShot(clip);
        }
    }

    public static bool checkConnect()
    {
        // Any reachability other than NotReachable, whether carrier or local network, counts as
        // connected.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static string arrJoin<T>(T[] arr, string sep)
    {
        return string.Join(sep, arr);
    }
}
