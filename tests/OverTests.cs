/*
 * Fills the board so the next balls cannot fit, then checks what follows the game over: the
 * continue countdown, the offers chosen by _COUNTDOWN and _RATE, paying with coins or a rewarded
 * video, the reward by score and a new board. Each test begins from StartStuck and reads popups,
 * titles and prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10, 11, 19 and 20: game over, settings, toast, sound.
public class OverTests : GameTest
{
    // a full board with no line but for the free cell (0,0); moving (0,1) there leaves one cell for two coming balls
    static void StartStuck(params string[] prefs)
    {
        // Cell i = 1..99 is x = i / 10, y = i % 10 with id (x + 2y) % 6 + 1, e.g. (1,0) → 2 and
        // (4,4) → 1; (0,0) stays empty.
        Start(Enumerable.Range(1, 99).Select(i => i / 10 + "," + i % 10 + ":" + ((i / 10 + 2 * (i % 10)) % 6 + 1) + ",1,0,0").Concat(prefs).ToArray());
        Move(0, 1, 0, 0);
    }

    [Fact]
    public void ContinueCountsDownToTheOverPopup()
    {
        StartStuck("_COUNTDOWN=0", "_SCORE=1500");
        int before = int.Parse(TextOf("Countdown"));
        Do("wait 5");
        Assert.Equal(before - 5, int.Parse(TextOf("Countdown")));
        Do("wait 8");

        Assert.Null(Find("ContinuePopup"));
        Assert.Equal("1500", TextOf("FinalScore"));
        Assert.Equal("+50 COIN", TextOf("Reward"));
        Assert.Equal(50, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal(1, PlayerPrefs.GetInt(GameLoad._COUNTDOWN));
    }

    /// <summary>
    /// _COUNTDOWN picks what is shown and is advanced at once: 0 → continue, then 1; 1 →
    /// "Warning!", then 2; 3 → rating unless _RATE is 1, then 4; 4 → "Warning!", then back to 0.
    /// shown matches either a popup name or the title text.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "ContinuePopup", 1)]
    [InlineData(3, 0, "Rating for us", 4)]
    [InlineData(3, 1, "ContinuePopup", 4)]
    [InlineData(1, 0, "Warning!", 2)]
    [InlineData(4, 0, "Warning!", 0)]
    public void TheCountdownChoosesWhatFollowsAGameOver(int countdown, int rate, string shown, int next)
    {
        StartStuck("_COUNTDOWN=" + countdown, "_RATE=" + rate);

        Assert.True(Find(shown) != null || TextOf("Title") == shown);
        Assert.Equal(next, PlayerPrefs.GetInt(GameLoad._COUNTDOWN));
    }

    [Fact]
    public void ContinueWithTheVideoBlastsAndPlayGoesOn()
    {
        StartStuck("_COUNTDOWN=0");
        Do("press Yes", "wait 3");

        Assert.Contains("Ad: rewarded video shows", Out.ToString());
        // Cell (4,4), id 1 on the stuck board, is emptied by the blast.
        Assert.Equal(0, Cell(4, 4).id);
        Assert.True(GamePlay.instance.onPlay);
        Assert.Null(Find("OverPopup"));
    }

    [Fact]
    public void RatingYesOpensTheStoreThenHelp()
    {
        StartStuck("_COUNTDOWN=3");
        Do("press Yes", "wait 1");

        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.linepuzzlemonster", Out.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt(GameLoad._RATE));
        Assert.Equal("Warning!", TextOf("Title"));
    }

    [Fact]
    public void HelpPaysCoinsForABlast()
    {
        StartStuck("_COUNTDOWN=1", "_COIN=1500");
        Assert.Equal("Help", TextOf("Title"));
        Do("press Yes", "wait 3");

        // Help costs 1000 coins, 1500 to 500, and _PAYCOIN1 moves from its default 1 to 2.
        Assert.Equal(500, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal(2, PlayerPrefs.GetInt(GameLoad._PAYCOIN1));
        Assert.Equal(0, Cell(4, 4).id);
        Assert.True(GamePlay.instance.onPlay);
    }

    [Fact]
    public void HelpYesPressedAgainWhileTheConfirmClosesPaysOnce()
    {
        StartStuck("_COUNTDOWN=1", "_COIN=2500");
        // The second Yes lands while the confirm closes and is ignored: 2500 drops only to 1500.
        Do("press Yes", "press Yes", "wait 3");

        Assert.Equal(1500, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal(2, PlayerPrefs.GetInt(GameLoad._PAYCOIN1));
    }

    [Fact]
    public void HelpWithTooFewCoinsGoesToTheShopAndBack()
    {
        // 500 coins are short of the 1000 help needs, so the shop opens; closing it returns to the
        // warning.
        StartStuck("_COUNTDOWN=1", "_COIN=500");
        Do("press Yes", "wait 1");
        Assert.NotNull(Find("ShopPopup"));
        Do("press Close", "wait 1");
        Assert.Equal("Warning!", TextOf("Title"));
        Do("press No", "wait 1");

        Assert.NotNull(Find("OverPopup"));
    }

    /// <summary>
    /// The cases pin the bounds: 4999 still gives 50 while 5000 already gives 200.
    /// </summary>
    [Theory]
    [InlineData(900, "+0 COIN")]
    [InlineData(4999, "+50 COIN")]
    [InlineData(5000, "+200 COIN")]
    [InlineData(10000, "+500 COIN")]
    public void TheOverRewardFollowsTheScore(int score, string reward)
    {
        StartStuck("_COUNTDOWN=1", "_SCORE=" + score);
        Do("press No", "wait 1");

        Assert.Equal(reward, TextOf("Reward"));
    }

    [Fact]
    public void PlayAgainStartsANewBoardWithAnInterstitial()
    {
        StartStuck("_COUNTDOWN=1", "_SCORE=300");
        Do("press No", "wait 1", "press PlayAgain", "wait 2");

        Assert.Contains("Ad: interstitial", Out.ToString());
        Assert.Equal("0", TextOf("Score"));
        // Five cells carry an id on the new board, the same count a first run shows.
        Assert.Equal(5, Enumerable.Range(0, 100).Count(i => Cell(i / 10, i % 10).id > 0));
        Assert.True(GamePlay.instance.onPlay);
    }
}
