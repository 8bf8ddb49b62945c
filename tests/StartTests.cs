/*
 * Checks what a launch restores: a saved board with its exist, boss and time values, score and
 * coins, the banner and FScript.load, and, with no saved prefs, a first-run board, the hint and
 * sound setting 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SavedGameComesBackOnTheBoard()
    {
        Start("2,3:4,1,1,0", "9,9:6,0,0,0", "5,5:9,1,0,4", "_SCORE=120", "_COIN=77");
        PlayerLoop.Run(0.5f);

        Assert.Equal((4, true, true), (Cell(2, 3).id, Cell(2, 3).Exist, Cell(2, 3).Boss));
        Assert.Equal((6, false), (Cell(9, 9).id, Cell(9, 9).Exist));
        Assert.Equal(4, Cell(5, 5).tiMe);
        Assert.Equal("120", TextOf("Score"));
        Assert.Equal("77", TextOf("Coin"));
        Assert.Contains("Ad: banner", Out.ToString());
        Assert.True(FScript.load);
    }

    [Fact]
    public void FirstRunShowsAStartingBoardAndTheHint()
    {
        StartFirstRun();
        PlayerLoop.Run(0.5f);

        var cells = Enumerable.Range(0, 100).Select(i => Cell(i / 10, i % 10)).ToList();
        // A first board has three id 1 balls that exist and two that don't yet.
        Assert.Equal(3, cells.Count(c => c.id == 1 && c.Exist));
        Assert.Equal(2, cells.Count(c => c.id == 1 && !c.Exist));
        Assert.NotNull(Find("Hint"));
        Assert.Null(Find("IntroducePopup"));
        Assert.Equal(3, PlayerPrefs.GetInt(GameLoad._SOUND));
    }
}
