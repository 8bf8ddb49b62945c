/*
 * Drives boss balls and their bottle, the countdown bomb, the monster, Lucky Star and Bomb through
 * GameTest: each test saves a board of "x,y:id,exist,boss,time" cells, makes a move or presses a
 * button, then reads cells, UI text and prefs. The ids the asserts use are 8 for rocks, 9 for the
 * countdown bomb and 10 for the monster.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 5 to 9: boss balls and bottles, countdown bomb, monster, Lucky Star, Bomb.
public class ItemTests : GameTest
{
    const string Monster = "_CONFIG=0_0_0_0_0_0_1_3_0_2_10_0.1";

    [Fact]
    public void BossBallsFillTheBottleAndAFullOneIsClaimed()
    {
        // Boss balls at (0,0) and (1,0) and plain ones at (2,0) and (3,0) leave (4,0) open, so
        // moving (5,5) there completes the row on y = 0.
        Start("0,0:1,1,1,0", "1,0:1,1,1,0", "2,0:1,1,0,0", "3,0:1,1,0,0", "5,5:1,1,0,0", "_CONFIG=8_0_0_0_0_0_1_3_0_0_0_0", "_COIN=10");
        Move(5, 5, 4, 0);
        Image bottle = Find("Bottle1").GetComponent<Image>();
        Assert.Equal(1f, bottle.fillAmount);
        Assert.True(Lit("Claim1"));
        Do("press Claim1", "wait 3");

        // The claim is worth 20 here: coins go from 10 to 30.
        Assert.Equal(30, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal("30", TextOf("Coin"));
        Assert.Equal(0f, bottle.fillAmount);
        Assert.False(Lit("Claim1"));
        Assert.Equal("1,0", PlayerPrefs.GetString(GameLoad.dtBosMter));
    }

    [Fact]
    public void CountdownBombTurnsItsNeighboursIntoRocksAtZero()
    {
        // The bomb at (5,5) starts at 2 and each move counts it down; at zero both the side
        // neighbour (5,6) and the diagonal one (4,4) turn to rocks.
        Start("5,5:9,1,0,2", "5,6:1,1,0,0", "4,4:2,1,0,0", "0,0:3,1,0,0");
        Move(0, 0, 0, 1);
        Assert.Equal(1, Cell(5, 5).tiMe);
        Move(0, 1, 0, 2);

        Assert.Equal(0, Cell(5, 5).id);
        Assert.Equal((8, 8), (Cell(5, 6).id, Cell(4, 4).id));
        Assert.Equal(3, Cell(0, 2).id);
    }

    [Fact]
    public void CountdownBombMovesLikeABall()
    {
        Start("5,5:9,1,0,6", "0,0:3,1,0,0");
        Move(5, 5, 7, 7);

        // Moving the bomb itself also counts it down, from 6 to 5, and its id travels with it.
        Assert.Equal((9, 5), (Cell(7, 7).id, Cell(7, 7).tiMe));
        Assert.Equal(0, Cell(5, 5).id);
    }

    [Fact]
    public void LinesShootTheMonsterUntilItDies()
    {
        Start("9,0:10,1,0,0", "0,5:1,1,0,0", "1,5:1,1,0,0", "2,5:1,1,0,0", "3,5:1,1,0,0", "5,9:1,1,0,0", "9,1:3,1,0,0",
            "_CONFIG=0_0_0_0_0_0_1_7_0_2_1_0.1");
        Move(5, 9, 4, 5);
        Do("wait 2");

        Assert.Null(Find("Monster"));
        Assert.Equal(0, Cell(9, 0).id);
        Assert.Equal("105", TextOf("Score"));
        Assert.Equal(10, PlayerPrefs.GetInt(GameLoad._COIN));
        Assert.Equal("0,1", PlayerPrefs.GetString(GameLoad.dtBosMter));
    }

    [Fact]
    public void ALineHurtsTheMonsterByItsHealthBar()
    {
        Start("9,0:10,1,0,0", "0,5:1,1,0,0", "1,5:1,1,0,0", "2,5:1,1,0,0", "3,5:1,1,0,0", "5,9:1,1,0,0", "9,1:3,1,0,0", Monster);
        Move(5, 9, 4, 5);

        monsterCtr m = GamePlay.instance.obMter.GetComponent<monsterCtr>();
        // One line takes health from 10 to 9, and the bar fill follows as 9 / 10 = 0.9.
        Assert.Equal(9, m._blood);
        Assert.Equal(0.9f, m.slider.GetComponent<Image>().fillAmount, 3);
        Assert.Equal(10, Cell(9, 0).id);
    }

    [Fact]
    public void MonsterEatsANeighbourEachTurnAndShootsBallsIntoRocks()
    {
        Start("5,5:10,1,0,0", "5,6:4,1,0,0", "0,0:3,1,0,0", Monster);
        Move(0, 0, 0, 1);
        Assert.Equal((0, 10), (Cell(5, 5).id, Cell(5, 6).id));
        Assert.Equal(3, GamePlay.instance.obMter.GetComponent<monsterCtr>()._ncl);

        // Zeroing the private atShoot field by reflection makes the next turn shoot, so exactly
        // one of the 100 cells becomes a rock.
        typeof(GamePlay).GetField("atShoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(GamePlay.instance, 0);
        Move(0, 1, 0, 2);
        Assert.Single(Enumerable.Range(0, 100), i => Cell(i / 10, i % 10).id == 8);
    }

    [Fact]
    public void MonsterComesByItselfOnceMaxIdPassesSix()
    {
        Start("0,0:3,1,0,0", "_CONFIG=0_0_0_0_0_0_1_7_0_0_0_0");
        GamePlay.instance.ldCreM = 0;
        Move(0, 0, 0, 1);

        Assert.Single(Enumerable.Range(0, 100), i => Cell(i / 10, i % 10).id == 10);
        Assert.NotNull(Find("Monster"));
    }

    [Fact]
    public void LuckyStarClearsRocksAndTheBombAndHitsTheMonster()
    {
        Start("5,5:10,1,0,0", "1,1:8,1,0,0", "8,8:8,1,0,0", "2,7:9,1,0,5", "0,0:3,1,0,0", "_LUCKY_STAR=2", Monster);
        Do("press LuckyStar", "wait 3");

        // No id of 8 or more remains, so both rocks, the bomb at (2,7) and the monster at (5,5)
        // are all cleared.
        Assert.DoesNotContain(Enumerable.Range(0, 100), i => Cell(i / 10, i % 10).id >= 8);
        Assert.Equal(1, PlayerPrefs.GetInt(GameLoad._LUCKY_STAR));
        Assert.Equal("1", TextOf("LuckyStarCount"));
        Assert.Equal("0,1", PlayerPrefs.GetString(GameLoad.dtBosMter));
    }

    [Fact]
    public void BombBlastsTheDiamond()
    {
        Start("4,4:2,1,0,0", "2,5:3,1,0,0", "0,0:3,1,0,0", "_BOMB=1");
        Do("press Bomb", "wait 2");

        Assert.Equal((0, 0, 3), (Cell(4, 4).id, Cell(2, 5).id, Cell(0, 0).id));
        Assert.Equal(0, PlayerPrefs.GetInt(GameLoad._BOMB));
        Assert.Null(Find("BombCount"));
    }

    [Theory]
    [InlineData("LuckyStar")]
    [InlineData("Bomb")]
    public void WithNoneOwnedTheShopOpens(string item)
    {
        // Neither count is saved, so none is owned and the press opens the shop.
        Start("1,1:8,1,0,0", "0,0:3,1,0,0");
        Do("press " + item, "wait 1");

        Assert.NotNull(Find("ShopPopup"));
    }

    [Fact]
    public void AStuckBoardWithABombOwnedShowsTheHint()
    {
        // The same stuck board as OverTests: cell x,y holds (x + 2y) % 6 + 1, e.g. (0,1) → 3; the
        // move leaves one free cell for the coming balls, and with a bomb owned the hint shows
        // instead of either popup.
        Start(Enumerable.Range(1, 99).Select(i => i / 10 + "," + i % 10 + ":" + ((i / 10 + 2 * (i % 10)) % 6 + 1) + ",1,0,0").Append("_BOMB=1").ToArray());
        Move(0, 1, 0, 0);

        Assert.NotNull(Find("BombHint"));
        Assert.Null(Find("ConfirmPopup"));
        Assert.Null(Find("ContinuePopup"));
    }
}
