using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2, 3 and 4: select and move, lines, coming balls with save and resume.
public class BoardTests : GameTest
{
    /// <summary>
    /// One entry per cell, x-major: the id, negated for a coming ball, 0 when empty; "9,9:2,0,0,0"
    /// gives -2 at index 99.
    /// </summary>
    static int[] Ids() { return Enumerable.Range(0, 100).Select(i => Cell(i / 10, i % 10).id * (Cell(i / 10, i % 10).Exist ? 1 : -1)).ToArray(); }

    [Fact]
    public void SelectedBallTravelsToTheTappedCell()
    {
        Start("0,0:3,1,0,0", "9,9:2,0,0,0");
        Do("tap 0 0", "tap 6 4", "wait 0.1");
        Assert.True(Find("Mover") != null && Find("Points").transform.Cast<Transform>().Any(d => d.gameObject.activeSelf));
        Do("wait 4");

        Assert.Equal((3, true), (Cell(6, 4).id, Cell(6, 4).Exist));
        Assert.Equal(0, Cell(0, 0).id);
        Assert.Null(Find("Mover"));
        Assert.DoesNotContain(Find("Points").transform.Cast<Transform>(), d => d.gameObject.activeSelf);
        // Exactly one 3 on the board means the ball moved rather than being copied.
        Assert.Single(Ids(), id => id == 3);
    }

    [Fact]
    public void PathGoesRoundBallsInTheWay()
    {
        // a wall on column 2 from row 0 to 8: the ball at (0,0) goes down round it to reach (4,0)
        Start(Enumerable.Range(0, 9).Select(y => "2," + y + ":" + (y % 2 + 4) + ",1,0,0").Append("0,0:1,1,0,0").ToArray());
        Do("tap 0 0", "tap 4 0", "wait 0.05");
        int dots = Find("Points").transform.Cast<Transform>().Count(d => d.gameObject.activeSelf);
        Do("wait 4");

        Assert.Equal(1, Cell(4, 0).id);
        // The shortest way round passes (2,9): 11 steps there and 11 on, 22 in all, against 4 in a
        // straight line.
        Assert.True(dots >= 20, "path of " + dots + " cells");
    }

    [Fact]
    public void WalledInTargetStopsAndDropsTheSelection()
    {
        Start("0,0:1,1,0,0", "8,9:2,1,0,0", "9,8:3,1,0,0");
        Do("tap 0 0", "tap 9 9", "wait 1");

        Assert.Same(AudioCtr.instance.stopClick, AudioCtr.instance.audioSource.lastOneShot);
        Assert.Null(GamePlay.instance.ob1);
        Assert.Equal((1, 0), (Cell(0, 0).id, Cell(9, 9).id));
        Assert.True(GamePlay.instance.onPlay);
    }

    [Fact]
    public void AnotherBallTakesTheSelectionAndARockIsNotSelected()
    {
        Start("0,0:1,1,0,0", "5,5:2,1,0,0", "4,4:8,1,0,0");
        Do("tap 4 4");
        Assert.Null(GamePlay.instance.ob1);
        Do("tap 0 0", "tap 5 5");

        Assert.Same(Cell(5, 5).gameObject, GamePlay.instance.ob1);
        Assert.Equal(1, Cell(0, 0).anim.GetInteger("chuyen"));
    }

    [Theory]
    [InlineData("0,5 1,5 2,5 3,5", 4, 5)]
    [InlineData("5,0 5,1 5,2 5,3", 5, 4)]
    [InlineData("0,0 1,1 2,2 3,3", 4, 4)]
    [InlineData("8,0 7,1 6,2 5,3", 4, 4)]
    public void FiveInALineMergeIntoTheNextIdOnTheMovedCell(string four, int x, int y)
    {
        // The fifth ball comes from (9,9); the cases are a row, a column and both diagonals.
        Start(four.Split(' ').Select(c => c + ":1,1,0,0").Append("9,9:1,1,0,0").ToArray());
        Move(9, 9, x, y);

        Assert.Equal((2, true), (Cell(x, y).id, Cell(x, y).Exist));
        // The five 1s merge into one 2, so nothing else is left.
        Assert.Single(Ids(), id => id != 0);
        Assert.Equal("5", TextOf("Score"));
        Assert.Equal("5", TextOf("Best"));
    }

    [Fact]
    public void FourInARowStay()
    {
        Start("0,5:1,1,0,0", "1,5:1,1,0,0", "2,5:1,1,0,0", "9,9:1,1,0,0");
        Move(9, 9, 3, 5);

        Assert.All(new[] { 0, 1, 2, 3 }, x => Assert.Equal(1, Cell(x, 5).id));
        Assert.Equal("0", TextOf("Score"));
    }

    [Fact]
    public void ASecondLineAtOnceIsAComboWithCoins()
    {
        Start("0,5:1,1,0,0", "1,5:1,1,0,0", "2,5:1,1,0,0", "3,5:1,1,0,0", "9,0:1,1,0,0",
            "4,6:2,1,0,0", "4,7:2,1,0,0", "4,8:2,1,0,0", "4,9:2,1,0,0");
        // The row of 1s merges into a 2 on (4,5), which then completes the column of 2s below it:
        // two lines from one move.
        Do("tap 9 0", "tap 4 5", "wait 2");
        Assert.NotNull(Find("Combo"));
        Do("wait 4");

        Assert.Equal(3, Cell(4, 5).id);
        Assert.Equal("15", TextOf("Score"));
        Assert.Equal(20, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Null(Find("Combo"));
    }

    [Fact]
    public void ALineOfStarsBlastsTheCellsAroundAndShootsRocks()
    {
        Start("0,5:7,1,0,0", "1,5:7,1,0,0", "2,5:7,1,0,0", "3,5:7,1,0,0", "9,9:7,1,0,0",
            "6,7:3,1,0,0", "7,5:2,1,0,0", "9,0:8,1,0,0");
        Move(9, 9, 4, 5);

        Assert.Equal(0, Cell(4, 5).id);
        Assert.Equal(0, Cell(6, 7).id);
        Assert.Equal(0, Cell(9, 0).id);
        // (6,7), two cells from (4,5) each way, is blasted, while (7,5), three past the end of the
        // line, stays.
        Assert.Equal(2, Cell(7, 5).id);
        Assert.Equal("50", TextOf("Score"));
    }

    [Fact]
    public void ComingBallsLandNewOnesAppearAndTheGameIsResumed()
    {
        Start("0,0:1,1,0,0", "9,9:2,0,0,0", "8,8:3,0,0,0", "_SCORE=40");
        Move(0, 0, 5, 5);

        Assert.True(Cell(9, 9).Exist && Cell(8, 8).Exist);
        Assert.Equal(2, Ids().Count(id => id < 0));
        int[] board = Ids();
        // A relaunch on the saved prefs must bring back the same board and score.
        Launch();
        PlayerLoop.Run(0.5f);

        Assert.Equal(board, Ids());
        Assert.Equal("40", TextOf("Score"));
    }

    [Fact]
    public void SteppingOnAComingCellBringsOneMore()
    {
        Start("0,0:1,1,0,0", "9,9:2,0,0,0", "8,8:3,0,0,0");
        Move(0, 0, 9, 9);

        Assert.Equal((1, true), (Cell(9, 9).id, Cell(9, 9).Exist));
        // One more is waiting than after an ordinary move, which leaves two.
        Assert.Equal(3, Ids().Count(id => id < 0));
    }
}
