// The rules the game's features rest on, as the comments in src/ spell them out.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    // Bomb.Awake: the in-game hero's level picks BOMB_RANGE in steps of five; the bomb reaches half the range each way.
    [Theory]
    [InlineData(4, 2)]
    [InlineData(5, 3)]
    [InlineData(10, 4)]
    [InlineData(19, 5)]
    [InlineData(20, 6)]
    public void BombReachGrowsWithHeroLevel(int heroLevel, int reach)
    {
        Play.Level(1);
        Play.Activate(Balls.Talrodor, heroLevel);
        var bomb = Play.Place<Bomb>("special_horizontal_talrodor", 0, 3);
        Assert.Equal(reach, bomb.Neighbors.Max(p => p.X));
        Assert.All(bomb.Neighbors, p => Assert.Equal(3, p.Y));
        Assert.Equal(Enumerable.Range(0, reach + 1), bomb.Neighbors.Select(p => p.X).Distinct().OrderBy(x => x));
    }

    // ConverterBall.CheckNeighbors: the base ring, plus one more pattern of four cells at hero levels 5, 10, 15 and 20.
    [Theory]
    [InlineData(4, 8)]
    [InlineData(5, 12)]
    [InlineData(10, 16)]
    [InlineData(15, 20)]
    [InlineData(20, 24)]
    public void ConverterAreaGrowsWithHeroLevel(int heroLevel, int cells)
    {
        Play.Level(1);
        Play.Activate(Balls.Talrodor, heroLevel);
        var converter = Play.Place<ConverterBall>("special_conversor_talrodor", 3, 3);
        Assert.Equal(cells, converter.Neighbors.Distinct().Count());
        Assert.DoesNotContain(converter.Neighbors, p => Math.Abs(p.X - 3) > 3 || Math.Abs(p.Y - 3) > 2);
        if (heroLevel >= 15)
            Assert.Contains(converter.Neighbors, p => p.X == 0 && p.Y == 5);
    }

    // BoardManager.HasBarriersInPath: walls "x,y:Side+Side" separated by ';'.
    [Theory]
    [InlineData("2,2:Right", 2, 2, 3, 2, true)]
    [InlineData("3,2:Left", 2, 2, 3, 2, true)]
    [InlineData("2,2:Left", 2, 2, 3, 2, false)]
    [InlineData("2,3:Down", 2, 2, 2, 3, true)]
    [InlineData("2,2:Down", 2, 2, 2, 3, false)]
    [InlineData("2,2:Top;3,2:Top", 2, 2, 3, 3, true)]
    [InlineData("2,2:Right;2,3:Right", 2, 2, 3, 3, true)]
    [InlineData("2,2:Top", 2, 2, 3, 3, false)]
    [InlineData("2,2:Top+Right", 2, 2, 3, 3, true)]
    [InlineData("3,3:Down+Left", 2, 2, 3, 3, true)]
    [InlineData("2,2:Top;3,3:Left", 2, 2, 3, 3, false)]
    [InlineData("3,3:Left+Down", 3, 3, 2, 2, true)]
    public void WallsCutMovesBetweenCells(string walls, int fromX, int fromY, int toX, int toY, bool blocked)
    {
        var board = Play.Level(1);
        foreach (var wall in walls.Split(';'))
        {
            var cell = wall.Split(':')[0].Split(',').Select(int.Parse).ToArray();
            Play.Wall(cell[0], cell[1], wall.Split(':')[1].Split('+').Select(Enum.Parse<BarrierType>).ToArray());
        }
        Assert.Equal(blocked, board.HasBarriersInPath(fromX, fromY, toX, toY));
    }

    // BoardManager.HitBlock on level 2 (boxes at 1,2 and 4,2; Down walls at 2,3 and 3,3; a Right wall at 2,1): a hit
    // reaches an orthogonal box unless a wall stands between, a neighbour wall on the side facing it, and its own wall.
    [Theory]
    [InlineData(0, 2, "", "box 1,2")]
    [InlineData(1, 3, "1,3:Down", "wall 1,3")]
    [InlineData(5, 2, "5,2:Left", "wall 5,2")]
    [InlineData(4, 3, "4,2:Top", "wall 4,2")]
    [InlineData(2, 2, "", "box 1,2|wall 2,3")]
    [InlineData(2, 4, "", "")]
    [InlineData(2, 1, "", "wall 2,1")]
    public void HitsReachBoxesAndWallsUnlessShielded(int x, int y, string wall, string broken)
    {
        var board = Play.Level(2);
        if (wall != "")
        {
            var cell = wall.Split(':')[0].Split(',').Select(int.Parse).ToArray();
            Play.Wall(cell[0], cell[1], Enum.Parse<BarrierType>(wall.Split(':')[1]));
            Host.RunFrames(1);
        }
        string[] Standing() => board.Blocks.Where(b => b).Select(b => "box " + b.X + "," + b.Y)
            .Concat(board.Barriers.Where(b => b).Select(b => "wall " + b.X + "," + b.Y)).ToArray();
        var before = Standing();
        board.HitBlock(x, y);
        Host.RunFrames(1);
        Assert.Equal(broken, string.Join("|", before.Except(Standing()).OrderBy(s => s)));
    }

    // GameOverController.checkShowInterstitial: the ad comes on the 4th win, then every 3rd; buyers and no-ads players
    // never count.
    [Theory]
    [InlineData("", "0001001")]
    [InlineData("PlayerBuyer", "0000000")]
    [InlineData(Controller.NO_ADS_KEY, "0000000")]
    public void InterstitialOnTheFourthWinThenEveryThird(string paid, string shown)
    {
        Play.Fresh();
        RevMob.TestHasAd = true;
        if (paid != "")
            PlayerPrefs.SetString(paid, "");
        Host.LoadScene(Scenes.First);
        Host.RunFrames(1);
        Manager.Instance.CurrentLevel = LevelInformation.Load(1);
        string seen = "";
        for (int win = 0; win < shown.Length; win++)
        {
            int before = RevMob.Shown;
            Controller.IsVictorious = true;
            Host.LoadScene(SceneNames.GameOverScene);
            Host.RunFrames(2);
            seen += RevMob.Shown - before;
        }
        Assert.Equal(shown, seen);
        Assert.Empty(Host.Exceptions);
    }

    // Manager.Update: one energy per whole TIME_MORE_ENERGY interval since the last change, up to the maximum; crediting
    // restarts the interval, so the part of an interval left over is lost.
    [Theory]
    [InlineData(5, 25, 7, 10)]
    [InlineData(18, 60, 20, 10)]
    [InlineData(5, 9, 5, 1)]
    public void EnergyRefillsByWholeIntervals(int energy, int minutesAgo, int refilled, int minutesToNext)
    {
        var manager = Play.Launch();
        manager.PlayerInformation.CurrentEnergy = energy;
        PlayerPrefs.SetString("LastEnergy", DateTime.Now.AddMinutes(-minutesAgo).ToString());
        Host.RunFrames(2);
        Assert.Equal(refilled, manager.PlayerInformation.CurrentEnergy);
        Assert.InRange(manager.GetEnergyTimeSpan().TotalMinutes, minutesToNext - 0.1, minutesToNext);
    }

    // EnergyController.CheckEnergy: the full Talrodor from 70% energy, the so-so one from 20%, else the empty one.
    [Theory]
    [InlineData(14, "TalrodorFull")]
    [InlineData(13, "TalrodorSoso")]
    [InlineData(4, "TalrodorSoso")]
    [InlineData(3, "TalrodorEmpty")]
    public void EnergyStoreTalrodorShowsTheEnergyShare(int energy, string shown)
    {
        Play.Launch();
        Play.Reach(SceneNames.MapScene);
        Manager.Instance.PlayerInformation.CurrentEnergy = energy;
        Play.Click("btn_Energy");
        Host.RunFrames(1);
        var store = Play.Find<EnergyController>();
        Assert.Equal(shown, Assert.Single(new[] { store.TalrodorFull, store.TalrodorSoso, store.TalrodorEmpty }, g => g.activeSelf).name);
    }

    // ConverterBall: selected after a piece of its colour, it turns its area to that colour; a cancelled chain turns them
    // back, a valid one keeps them.
    [Fact]
    public void ConverterColoursItsAreaAndKeepsItOnlyForAValidChain()
    {
        Play.Level(3, l => l.Objectives[0].neededProgress = 100);
        var converter = Play.At(4, 2);
        var area = new[] { (3, 1), (3, 2), (3, 3), (4, 1), (4, 3), (5, 1), (5, 2), (5, 3) }.Select(c => Play.At(c.Item1, c.Item2)).ToArray();
        var colours = area.Select(p => p.ballType).ToArray();
        Play.At(3, 2).ChangeBallsType(Balls.Meninas);
        var held = Play.Hold(Play.At(3, 2).gameObject, converter.gameObject);
        Assert.All(area, p => Assert.Equal(Balls.Meninas, p.ballType));
        Host.Release(held[1]);
        Host.RunFrames(1);
        Play.Settle();
        Assert.Equal(colours, area.Select(p => p.ballType));

        Play.At(3, 2).ChangeBallsType(Balls.Meninas);
        Play.Drag((3, 2), (4, 2), (5, 2));
        Play.Settle();
        Assert.All(area.Where(p => p != null), p => Assert.Equal(Balls.Meninas, p.ballType));
        Assert.Equal(6, area.Count(p => p != null));
        Assert.Empty(Host.Exceptions);
    }

    // A bomb's reach holding dynamite sets it off, and the dynamite reaches every piece on the board.
    [Fact]
    public void DynamiteInABombsReachClearsTheBoard()
    {
        var board = Play.Level(3, l => l.Objectives[0].neededProgress = 100);
        Play.At(3, 1).ChangeBallsType(Balls.Talrodor);
        Play.At(3, 0).ChangeBallsType(Balls.Talrodor);
        var pieces = board.PieceBehaviours.ToList();
        Play.Drag((3, 1), (3, 0), (2, 0));
        Play.Settle();
        Assert.All(pieces, p => Assert.True(p == null));
        Assert.Empty(Host.Exceptions);
    }

    // The turn's steps after the fall: cauldrons move onto a ball, mud spreads to a next ball, and the enemy's trap lands
    // by its fourth hit (Enemy.SpawnTrap: none before TRAPS_TIMES, then 40%, then sure).
    [Fact]
    public void TurnStepsMoveCauldronsSpreadMudAndLandTraps()
    {
        Play.Fresh();
        PlayerPrefs.SetString(Controller.FIRST_OBJECTIVE, "");
        var board = Play.Level(2, l => l.Enemies[0].HP = 1000, fresh: false);
        Play.Place<Ball>("Lama", 0, 0);
        var cauldron = Play.Place<Ball>("CalderaoVivo", 5, 5);
        int Count(Balls type) => board.PieceBehaviours.Count(p => p && p.ballType == type);
        Play.PlayChain();
        Assert.Equal(2, Count(Balls.Lama));
        Assert.Equal(1, Count(Balls.LivingCaldron));
        Assert.NotEqual((5, 5), (cauldron.X, cauldron.Y));
        Play.PlayChain();
        Assert.Equal(0, Count(Balls.Tooth));
        Play.PlayChain();
        Play.PlayChain();
        Assert.InRange(Count(Balls.Tooth), 1, 2);
        // Every trap queued in a turn lands (three here; the enemy's first hit throws none).
        Play.Fresh();
        PlayerPrefs.SetString(Controller.FIRST_OBJECTIVE, "");
        board = Play.Level(2, l => l.Enemies[0].HP = 1000, fresh: false);
        foreach (int i in Enumerable.Range(0, 3))
            board.AddTrapsToQueue("Dente");
        Play.PlayChain();
        Assert.Equal(3, Count(Balls.Tooth));
        Assert.Empty(Host.Exceptions);
    }

    // BoardManager.Spawn: crystals and keys drop only once the moves left are at most half the level's; the first drop
    // is a key while the stage is not owned, then crystals, at most MAX_CRYSTAL_DROPS of them.
    [Fact]
    public void CrystalsAndKeysDropOnlyInTheSecondHalfKeyFirst()
    {
        var board = Play.Level(1, l => { l.Objectives[0].neededProgress = 500; l.MaxMovementQtt = 40; });
        var dropped = new System.Collections.Generic.List<PieceBehaviour>();
        void Chain()
        {
            Play.PlayChain();
            dropped.AddRange(board.PieceBehaviours.Where(p => (p.ballType == Balls.Key || p.ballType == Balls.Crystal) && !dropped.Contains(p)));
        }
        for (int i = 0; i < 12; i++)
            Chain();
        Assert.Empty(dropped);
        Play.Find<ObjectiveManager>().MovementsLeft = 20;
        for (int i = 0; i < 25 && dropped.Count < 3; i++)
            Chain();
        Assert.Equal(new[] { Balls.Key, Balls.Crystal, Balls.Crystal }, dropped.Select(p => p.ballType));
        for (int i = 0; i < 5; i++)
            Chain();
        Assert.Equal(3, dropped.Count);
        Assert.Empty(Host.Exceptions);
    }
}
