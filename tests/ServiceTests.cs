/*
 * Covers the shop, store purchases, quests, the watch-video gift, the update check against a local
 * settings sheet, the leaderboard, ads and the Introduce popup. Each test starts a one-ball board,
 * presses buttons through GameTest.Do and checks saved prefs, UI text and the lines the host
 * writes to Out, such as "Ad: ..." and "Open URL: ...".
 */
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Jobs 12 to 18: shop and purchases, quests, watch-video gift, update check, leaderboard, ads, Introduce.
public class ServiceTests : GameTest
{
    /// <summary>
    /// The shop is reached through the setting popup, each step given a second to open.
    /// </summary>
    static void OpenShop()
    {
        Do("press Setting", "wait 1", "press Shop", "wait 1");
    }

    [Fact]
    public void CoinBuysTakeAThousandOrSayNotEnough()
    {
        Start("0,0:1,1,0,0", "_COIN=1500");
        OpenShop();
        Do("press BuyBomb", "press BuyLuckyStar");

        // Each coin item costs 1000: the bomb takes 1500 to 500, then the star is refused and the
        // toast says so.
        Assert.Equal((500, 1, 0), (PlayerPrefs.GetInt(GameLoad._COIN), PlayerPrefs.GetInt(GameLoad._BOMB), PlayerPrefs.GetInt(GameLoad._LUCKY_STAR)));
        Assert.Equal("500", TextOf("Coins"));
        Assert.Equal("1", TextOf("BombCount"));
        Assert.Equal("Not enough coins!", TextOf("Toast"));
    }

    [Theory]
    [InlineData("Buy10k")]
    [InlineData("RemoveAds")]
    public void TheStoreAnswersUnpaid(string button)
    {
        Start("0,0:1,1,0,0");
        OpenShop();
        Do("press " + button, "press Restore");

        Assert.Equal("Purchase failed!", TextOf("Toast"));
        Assert.Equal((0, 1), (PlayerPrefs.GetInt(GameLoad._COIN), PlayerPrefs.GetInt(GameLoad._ADS)));
    }

    [Theory]
    [InlineData("Buy10k", 10000)]
    [InlineData("Buy20k", 20000)]
    [InlineData("Buy50k", 50000)]
    public void APaidCoinPackAddsItsCoins(string button, int coins)
    {
        Start("0,0:1,1,0,0", "_COIN=5");
        // storePays makes the store report the purchase as paid, so the pack's coins add to the 5
        // saved.
        UnityPurchasing.storePays = true;
        OpenShop();
        Do("press " + button);

        Assert.Equal(coins + 5, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal("" + (coins + 5), TextOf("Coins"));
        Assert.Equal("You receive " + coins + " coin!", TextOf("Toast"));
    }

    [Fact]
    public void PaidRemoveAdsDimsTheButtonsHidesTheBannerAndStopsInterstitials()
    {
        Start("0,0:1,1,0,0");
        UnityPurchasing.storePays = true;
        OpenShop();
        Do("press RemoveAds");

        Assert.Equal(0, PlayerPrefs.GetInt(GameLoad._ADS));
        Assert.False(Lit("RemoveAds") || Lit("Restore"));
        Assert.Contains("Ad: banner hidden", Out.ToString());
        // A restart after removing ads must not log an interstitial; Out was cleared only at
        // launch, so the check covers everything since.
        Do("press Close", "wait 1", "press Setting", "wait 1", "press Restart", "wait 1", "press Yes", "wait 1");
        Assert.DoesNotContain("Ad: interstitial", Out.ToString());
    }

    [Fact]
    public void AReachedQuestIsClaimedOnceAndStaysDone()
    {
        // With a best saved the Introduce popup opens first and is closed; the quest 0-1-2-200
        // stays dim at 600 of 2000, while 1-0-1-100 pays 100, taking 5 to 105.
        Start("0,0:1,1,0,0", "_BEST=600", "dtBosMter=1,0", "_COIN=5");
        Do("press Close", "wait 1");
        Assert.Equal("2", TextOf("QuestCount"));
        Do("press Quest", "wait 1");
        Assert.False(Lit("0-1-2-200"));
        Assert.Equal("600 / 2000 score", Find("0-1-2-200").transform.GetChild(2).GetComponent<Text>().text);
        Do("press 1-0-1-100");

        Assert.Equal(105, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal("Done!", Find("1-0-1-100").transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("1", PlayerPrefs.GetString(GameLoad._FINISH_QUEST));
        Assert.Equal("1", TextOf("QuestCount"));
        // Launch restarts on the saved prefs, so the claimed quest must still read Done! and stay
        // dim.
        Launch();
        Do("press Close", "wait 1", "press Quest", "wait 1");
        Assert.False(Lit("1-0-1-100"));
        Assert.Equal("Done!", Find("1-0-1-100").transform.GetChild(1).GetComponent<Text>().text);
    }

    [Fact]
    public void WatchVideoLightsAfterTwoMinutesGivesAGiftAndReArms()
    {
        Start("0,0:1,1,0,0");
        Do("wait 118");
        Assert.False(Lit("WatchVideo"));
        Do("wait 3", "press WatchVideo", "wait 1");
        Assert.Equal("Watch video", TextOf("Title"));
        Do("press Yes", "wait 0.2");

        Assert.Contains("Ad: rewarded video shows", Out.ToString());
        Assert.StartsWith("You receive", TextOf("Toast"));
        // The gift is one bomb, one star or coins, counted here as one per 500, so the sum is 1
        // for a single gift.
        Assert.Equal(1, PlayerPrefs.GetInt(GameLoad._BOMB) + PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) + PlayerPrefs.GetInt(GameLoad._COIN) / 500);
        Assert.False(Lit("WatchVideo"));
        Do("wait 121");
        Assert.True(Lit("WatchVideo"));
    }

    [Theory]
    [InlineData("2.0", true)]
    [InlineData("1.0", false)]
    public void TheSettingsSheetLightsUpdateOnANewVersion(string version, bool lit)
    {
        // Finds a free port by binding a TcpListener to port 0 and releasing it, then serves one
        // reply there with HttpListener before the game starts.
        int port;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // The sheet has 14 rows: twelve fillers, the package row inserted fourth and a version row
        // last; served is set when the request arrives.
        var rows = Enumerable.Range(0, 12).Select(i => "row" + i + ",0").ToList();
        rows.Insert(3, "com.example.linepuzzlemonster,9.9");
        rows.Add("version," + version);
        bool served = false;
        server.GetContextAsync().ContinueWith(t =>
        {
            served = true;
            byte[] body = Encoding.UTF8.GetBytes(string.Join("\n", rows));
            t.Result.Response.OutputStream.Write(body, 0, body.Length);
            t.Result.Response.Close();
        });

        Start("0,0:1,1,0,0");
        // Must follow Start, because Launch resets the address to port 9.
        SetSheet("http://127.0.0.1:" + port + "/sheet.csv");
        var clock = Stopwatch.StartNew();
        // Steps game time 0.1 s at a time with short real sleeps so the reply can arrive; the
        // counter only drops once the request is served, giving up to 50 more steps, and the
        // stopwatch caps the wait at 3 s.
        for (int after = 50; after > 0 && !Lit("Update") && clock.ElapsedMilliseconds < 3000; after -= served ? 1 : 0)
        {
            Do("wait 0.1");
            Thread.Sleep(10);
        }
        server.Stop();

        Assert.True(served);
        Assert.Equal(lit, Lit("Update"));
        if (!lit) return;
        Do("press Update", "wait 1");
        Assert.StartsWith("New version (2.0) available.", TextOf("Message"));
        Do("press Yes", "wait 1");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.linepuzzlemonster", Out.ToString());
        Assert.False(Lit("Update"));
    }

    [Fact]
    public void ANewBestIsReportedAndShownInRankings()
    {
        Start("0,5:1,1,0,0", "1,5:1,1,0,0", "2,5:1,1,0,0", "3,5:1,1,0,0", "9,9:1,1,0,0");
        Move(9, 9, 4, 5);
        Do("press Setting", "wait 1", "press Rankings");

        Assert.Contains("YOUR_LEADERBOARD_ID: 5", Out.ToString());
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void AdsLoadAtStartAndShowOnRestartUnlessRemoved(int ads, bool shown)
    {
        Start("0,0:1,1,0,0", "_ADS=" + ads);
        // With _ADS=1 the banner shows at start and an interstitial on restart; with 0 neither
        // does.
        Assert.Equal(shown, Out.ToString().Contains("Ad: banner BANNER_AD_UNIT_ID shows"));
        Do("press Setting", "wait 1", "press Restart", "wait 1", "press Yes", "wait 1");

        Assert.Equal(shown, Out.ToString().Contains("Ad: interstitial INTERSTITIAL_AD_UNIT_ID shows"));
    }

    [Theory]
    [InlineData("press Install", true)]
    [InlineData("press Close", false)]
    [InlineData("wait 30", false)]
    public void IntroduceOpensWithABestAndReturnsToPlay(string command, bool store)
    {
        // A saved best brings up the Introduce popup; only Install opens the store page, while
        // Close or 30 s of waiting just return to play.
        Start("0,0:1,1,0,0", "_BEST=50");
        Assert.NotNull(Find("IntroducePopup"));
        Do(command, "wait 1");

        Assert.Null(Find("IntroducePopup"));
        Assert.Equal(store, Out.ToString().Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.blockcolorpuzzle"));
        Assert.True(GamePlay.instance.onPlay);
    }
}
