/*
 * Checks the setting popup and what it opens: restart with its confirm, rankings, links and the
 * shop, help pages, the music and sound switches, the toast, and that buttons pressed before a
 * closing popup finishes are ignored. Each test opens Setting from a one-ball board and reads
 * titles, prefs, Out and the audio source.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 11, 19 and 20: settings, toast, sound.
public class SettingTests : GameTest
{
    [Fact]
    public void RestartAsksThenStartsANewGameWithAnInterstitial()
    {
        Start("0,0:1,1,0,0", "1,0:2,1,0,0", "_SCORE=80");
        Do("press Setting", "wait 1", "press Restart", "wait 1");
        Assert.Equal("Confirm", TextOf("Title"));
        Do("press Yes", "wait 2");

        Assert.Contains("Ad: interstitial", Out.ToString());
        Assert.Equal("0", TextOf("Score"));
        Assert.Equal(5, Enumerable.Range(0, 100).Count(i => Cell(i / 10, i % 10).id > 0));
        Assert.Null(Find("Overlay"));
    }

    [Fact]
    public void SettingButtonsOpenTheirPagesAndCloseBackToPlay()
    {
        Start("0,0:1,1,0,0");
        Do("press Setting", "wait 1", "press Rankings", "press Like", "press Facebook", "press Shop", "wait 1");
        Assert.NotNull(Find("ShopPopup"));
        Do("press Close", "wait 1");

        Assert.Contains("Leaderboard:", Out.ToString());
        Assert.Contains("Open URL: https://www.facebook.com/examplegamepage", Out.ToString());
        Assert.Null(Find("Overlay"));
        Assert.True(GamePlay.instance.onPlay);
    }

    [Fact]
    public void ButtonsPressedWhileAPopupClosesDoNothing()
    {
        Start("0,0:1,1,0,0", "_SCORE=80");
        // Restart is pressed again right after No, with no wait, so it lands while the confirm
        // closes and must not restart: the score stays 80.
        Do("press Setting", "wait 1", "press Restart", "wait 1", "press No", "press Restart", "wait 1");
        Assert.Equal("80", TextOf("Score"));
        Assert.Null(Find("ConfirmPopup"));
        // Likewise Shop pressed right after Close is ignored, yet Setting, pressed after a second,
        // opens.
        Do("press Close", "press Shop", "wait 1", "press Setting", "wait 1");

        Assert.NotNull(Find("SettingPopup"));
    }

    [Fact]
    public void HelpPagesStepFromOneToFourAndNoFurther()
    {
        Start("0,0:1,1,0,0");
        Do("press Setting", "wait 1", "press Help", "wait 1");
        Assert.Equal("1/4", TextOf("Page"));
        // Four Next presses from page 1 stop at 4/4, and four Prev presses stop at 1/4.
        Do("press Next", "press Next", "press Next", "press Next");
        Assert.Equal("4/4", TextOf("Page"));
        Do("press Prev", "press Prev", "press Prev", "press Prev");
        Assert.Equal("1/4", TextOf("Page"));
        Do("press Close", "wait 1");

        Assert.Null(Find("Overlay"));
    }

    /// <summary>
    /// _SOUND reads as two flags in these cases: Music flips 1 and Sound flips 2, e.g. 3 → 2 and 0
    /// → 2, and music plays while the 1 flag is set.
    /// </summary>
    [Theory]
    [InlineData(3, "Music", 2, false)]
    [InlineData(2, "Music", 3, true)]
    [InlineData(3, "Sound", 1, true)]
    [InlineData(0, "Sound", 2, false)]
    public void MusicAndSoundSwitchAndAreSaved(int sound, string button, int saved, bool music)
    {
        Start("0,0:1,1,0,0", "_SOUND=" + sound);
        Do("press Setting", "wait 1", "press " + button);

        Assert.Equal(saved, PlayerPrefs.GetInt(GameLoad._SOUND));
        Assert.Equal(music, AudioCtr.instance.audioSource.isPlaying);
    }

    [Fact]
    public void AToastFloatsUpAndIsGone()
    {
        Start("0,0:1,1,0,0", "_COIN=10");
        Do("press Setting", "wait 1", "press Shop", "wait 1", "press BuyBomb", "wait 0.5");
        // The toast's parent is the part that moves; its y rises within 0.4 s and the toast is
        // gone about 1.4 s after the press.
        Transform toast = Find("Toast").transform.parent;
        Assert.Equal("Not enough coins!", TextOf("Toast"));
        float y = toast.localPosition.y;
        Do("wait 0.4");
        Assert.True(toast.localPosition.y > y);
        Do("wait 0.5");

        Assert.Null(Find("Toast"));
        Assert.Equal(0, PlayerPrefs.GetInt(GameLoad._BOMB));
    }

    /// <summary>
    /// After tapping a cell, music follows the 1 flag and the pDown effect plays only with the 2
    /// flag: 2 plays effects alone, 1 music alone.
    /// </summary>
    [Theory]
    [InlineData(3, true, true)]
    [InlineData(2, false, true)]
    [InlineData(1, true, false)]
    public void MusicPlaysWhenOnAndEffectsOnlyWithSound(int sound, bool music, bool effects)
    {
        Start("0,0:1,1,0,0", "_SOUND=" + sound);
        Do("tap 0 0");

        Assert.Equal(music, AudioCtr.instance.audioSource.isPlaying);
        Assert.Equal(effects, AudioCtr.instance.audioSource.lastOneShot == AudioCtr.instance.pDown);
    }
}
