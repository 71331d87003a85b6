// A level played in the start's game scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays levels of the game scene as a player would, through Play's drags, holds, clicks and key
/// presses and Host's frame stepping, then reads the board, objectives, score, enemies and scene
/// changes that result. Most tests begin with Play.Level, which can edit the level's data first;
/// those that set PlayerPrefs or test hooks beforehand call Play.Fresh themselves and pass fresh:
/// false. Pieces are looked up by cell with Play.At. Each test ends by asserting that
/// Host.Exceptions is empty.
/// </summary>
public class GameSceneTests
{
    /// <summary>
    /// Sorts by x, then y, and joins the cells as "x,y" with spaces, so a check doesn't depend on
    /// list order: boxes at (4,2) and (1,2) give "1,2 4,2".
    /// </summary>
    static string Cells(System.Collections.Generic.IEnumerable<(int x, int y)> cells) =>
        string.Join(" ", cells.OrderBy(c => c.x).ThenBy(c => c.y).Select(c => c.x + "," + c.y));

    [Fact]
    public void LevelLoad_MapBecomesBoardAndIntroStartsTheLevel()
    {
        Play.Fresh();
        // Takes the long way in: one frame of the first scene, then the level set on both
        // Manager.Instance and Controller.CURRENT_LEVEL before SceneNames.GameScene loads.
        Host.LoadScene(Scenes.First);
        Host.RunFrames(1);
        Manager.Instance.CurrentLevel = LevelInformation.Load(1);
        Controller.CURRENT_LEVEL = 1;
        Host.LoadScene(SceneNames.GameScene);
        var board = Play.Board;
        // The intro tutorial appears, and 30 frames later the board is still Initializing behind
        // it.
        Assert.True(Play.Until(() => Play.Tutorial() != null, 100));
        Host.RunFrames(30);
        Assert.Equal(BoardState.Initializing, board.BoardState);
        Assert.Equal(Localization.Get("LEVEL_1_INTRO"), Play.Find<TutorialPanel>().lblText.text);
        Assert.NotNull(Play.Find<TutorialManager>());
        // A 7 by 7 board with one piece per cell gives 49 distinct positions.
        Assert.Equal(49, board.PieceBehaviours.Select(p => (p.X, p.Y)).Distinct().Count());
        // Level 1 puts Talrodor in column 3, rows 0 to 2, the chain later tests drag, and has no
        // Pedaleiros.
        Assert.All(new[] { 0, 1, 2 }, y => Assert.Equal(Balls.Talrodor, Play.At(3, y).ballType));
        Assert.DoesNotContain(board.PieceBehaviours, p => p.ballType == Balls.Pedaleiros);
        Play.Click("btn_TutorialOk");
        Play.Settle();

        board = Play.Level(2);
        // Level 2 gives two boxes, three walls written as x,y:direction, and 34 pieces rather than
        // 49.
        Assert.Equal("1,2 4,2", Cells(board.Blocks.Select(b => (b.X, b.Y))));
        Assert.Equal("2,1:Right 2,3:Down 3,3:Down", string.Join(" ", board.Barriers.OrderBy(b => b.X).ThenBy(b => b.Y)
            .Select(b => b.X + "," + b.Y + ":" + string.Join("+", b.barrierType))));
        Assert.Equal(34, board.PieceBehaviours.Count);

        board = Play.Level(3);
        // Level 3 is read as a 6 by 6 grid, cell i at (i % 6, i / 6), to list the cells under a
        // net.
        Assert.Equal("0,3 2,4 3,4 5,3", Cells(Enumerable.Range(0, 36).Select(i => (x: i % 6, y: i / 6)).Where(c => board.Matrix[c.x, c.y].HasNet)));
        Assert.True(Play.At(2, 0).IsBomb);
        Assert.Equal(Balls.Meninas, Assert.IsType<ConverterBall>(Play.At(4, 2)).converterType);
        Assert.IsType<DynamiteBall>(Play.At(0, 0));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ChainPlay_ScoresSendsAndRefillsButAShortChainIsFree()
    {
        var board = Play.Level(1);
        var objectives = Play.Find<ObjectiveManager>();
        var chain = new[] { (3, 2), (3, 1), (3, 0) };
        var pieces = chain.Select(c => Play.At(c.Item1, c.Item2)).ToArray();

        // A chain of only two pieces is free: moves stay at 15, every piece remains and the score
        // stays 0.
        Play.Drag((3, 2), (3, 1));
        Play.Settle();
        Assert.Equal(15, objectives.MovementsLeft);
        // Uses != rather than Assert.NotNull, because a destroyed piece equals null only through
        // UnityEngine.Object's overloaded operator, which Assert.NotNull doesn't use.
        Assert.All(pieces, p => Assert.True(p != null));
        Assert.Equal(0f, Formulas.Instance.TotalScore(0, 0));

        Play.Drag(chain);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<MoveableBall>().Length);
        // While pieces fall, a cell points only at its own piece or one still moving out of it.
        Assert.False(Play.Until(() => Enumerable.Range(0, 49).Select(i => (b: Play.At(i % 7, i / 7), i))
            .Any(c => c.b != null && !c.b.IsMoving && (c.b.X, c.b.Y) != (c.i % 7, c.i / 7)), 150));
        Play.Settle();
        // The chain costs one move (15 to 14), adds one objective point per piece (3) and scores
        // 30.
        Assert.Equal(14, objectives.MovementsLeft);
        Assert.Equal(3, objectives.CurrentObjectives[0].currentProgress);
        Assert.Equal(30f, Formulas.Instance.TotalScore(0, 0));
        Assert.All(pieces, p => Assert.True(p == null));
        // After the refill all 49 cells hold a piece again and no MoveableBall remains.
        Assert.Equal(49, board.PieceBehaviours.Select(p => (p.X, p.Y)).Distinct().Count());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MoveableBall>());

        // A crystal next to a held chain of three shows its selected sprite.
        var crystal = Play.Place<Ball>("crystal", 1, 1);
        foreach (var (x, y) in new[] { (0, 0), (0, 1), (0, 2) })
            Play.At(x, y).ChangeBallsType(Balls.Talrodor);
        Play.Hold(Play.At(0, 0).gameObject, Play.At(0, 1).gameObject, Play.At(0, 2).gameObject);
        Assert.Same(Play.Prefab("Game/Pieces/cristal_select").GetComponent<SpriteRenderer>().sprite, crystal.GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Specials_ChargedHeroDropsABombThatClearsItsReach()
    {
        // Needed progress of 100 keeps the chains below from winning the level.
        var board = Play.Level(1, l => l.Objectives[0].neededProgress = 100);
        var hero = UnityEngine.Object.FindObjectsOfType<Hero>().First(h => h.ballType == Balls.Talrodor);
        // Sets the Talrodor hero's private m_specialCharge to 3 through reflection, so this
        // Talrodor chain drops a bomb.
        typeof(Hero).GetField("m_specialCharge", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hero, 3);
        Play.Drag((3, 2), (3, 1), (3, 0));
        Play.Settle();
        var bomb = Assert.Single(board.PieceBehaviours.OfType<Bomb>());
        Assert.Equal(6, bomb.Y);
        Assert.Same(bomb, Play.At(bomb.X, 6));

        // A bomb at the end of a chain takes every piece within its reach (two cells each way at hero level 1).
        bomb = Play.Place<Bomb>("special_horizontal_talrodor", 3, 3);
        Play.At(3, 5).ChangeBallsType(Balls.Talrodor);
        Play.At(3, 4).ChangeBallsType(Balls.Talrodor);
        // Row 3 is captured before the drag so cleared cells can be told from refilled ones: a
        // destroyed piece compares equal to null.
        var row = Enumerable.Range(0, 7).Select(x => Play.At(x, 3)).ToArray();
        float score = Formulas.Instance.TotalScore(0, 0);
        Play.Drag((3, 5), (3, 4), (3, 3));
        Play.Settle();
        // With the bomb at x 3 and a reach of two, x 1 to 5 are cleared and only x 0 and 6 keep
        // their pieces; the chain earns 60 points in all.
        Assert.Equal("0 6", string.Join(" ", Enumerable.Range(0, 7).Where(x => row[x] != null)));
        Assert.Equal(60f, Formulas.Instance.TotalScore(0, 0) - score);

        // Two specials queued in one turn both land.
        int bombs = board.PieceBehaviours.OfType<Bomb>().Count();
        board.AddSpecialToQueue("special_horizontal_meninas");
        board.AddSpecialToQueue("special_vertical_torcedores");
        // Drags the first of these colours that has a chain of three, skipping those for which
        // Play.Chain gives null.
        Play.Drag(new[] { Balls.Animais, Balls.Meninas, Balls.Torcedores }.Select(c => Play.Chain(3, c)).First(c => c != null));
        Play.Settle();
        Assert.Equal(bombs + 2, board.PieceBehaviours.OfType<Bomb>().Count());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Obstacles_WallsBlockAndBreakBoxesDropRewardsNetsHoldTheirPiece()
    {
        var board = Play.Level(2);
        var objectives = Play.Find<ObjectiveManager>();
        var player = Manager.Instance.PlayerInformation;
        foreach (var (x, y) in new[] { (2, 4), (2, 3), (2, 2), (1, 3), (3, 2) })
            Play.At(x, y).ChangeBallsType(Balls.Talrodor);
        Play.Drag((2, 4), (2, 3), (2, 2));
        Play.Settle();
        Assert.Equal(20, objectives.MovementsLeft);

        // This chain passes beside both boxes, (1,3) next to (1,2) and (3,2) next to (4,2);
        // afterwards no box and only the wall at 2,1 remain, and moves drop to 19.
        Play.Drag((1, 3), (2, 2), (3, 2));
        Play.CloseTutorial("TUTORIAL_FIRST_OBJECTIVE");
        Play.Settle();
        Assert.Equal(19, objectives.MovementsLeft);
        Assert.Empty(board.Blocks);
        Assert.Equal("2,1", Cells(board.Barriers.Select(b => (b.X, b.Y))));
        // The two broken boxes count 2 toward DestroyObjects and give two dna1 and no dna2.
        Assert.Equal(2, objectives.CurrentObjectives.Single(o => o.objectiveType == ObjectiveType.DestroyObjects).currentProgress);
        Assert.Equal((2, 0), (player.Dna1Collected, player.Dna2Collected));
        var pickup = GameObject.Find("dna1(Clone)").GetComponent<TweenPosition>();
        Assert.Equal(pickup.from + new Vector3(2.5f, 2.5f, 0), pickup.to);
        Assert.Null(GameObject.Find("dna2(Clone)"));

        board = Play.Level(3, l => l.Objectives[0].neededProgress = 100);
        Play.PlayChain();
        foreach (var (x, y) in new[] { (2, 5), (2, 4), (1, 4) })
            Play.At(x, y).ChangeBallsType(Balls.Talrodor);
        // Level 3 has a net at 2,4, so its piece starts Locked.
        var netted = Play.At(2, 4);
        Assert.True(netted.Locked);
        Play.Drag((2, 5), (2, 4), (1, 4));
        Play.Settle();
        // The netted piece survives the chain and only its net goes, leaving three of level 3's
        // four NetLockers.
        Assert.True(netted != null);
        Assert.False(board.Matrix[2, 4].HasNet);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<NetLocker>().Length);

        // A first chain all under nets frees them and ends the turn, and leaves no damage to the next chain.
        Play.Fresh();
        PlayerPrefs.SetString(Controller.FIRST_OBJECTIVE, "");
        // 1000 HP keeps the enemy alive through both chains so its remaining life can be compared.
        board = Play.Level(2, l => l.Enemies[0].HP = 1000, fresh: false);
        Play.Activate(Balls.Talrodor, 3);
        foreach (int x in Enumerable.Range(0, 3))
        {
            Play.At(x, 0).ChangeBallsType(Balls.Talrodor);
            // A net is built by hand in three parts: the piece's Locked flag, the cell's HasNet
            // flag and a NetLocker from the bloqueador prefab at the same coordinates.
            Play.At(x, 0).Locked = board.Matrix[x, 0].HasNet = true;
            var net = ((GameObject)UnityEngine.Object.Instantiate(Play.Prefab("Game/Pieces/bloqueador"))).GetComponent<NetLocker>();
            (net.X, net.Y) = (x, 0);
        }
        Play.Drag((0, 0), (1, 0), (2, 0));
        Play.Settle();
        Assert.Equal(19, Play.Find<ObjectiveManager>().MovementsLeft);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<NetLocker>());
        var enemy = Play.Find<Enemy>();
        foreach (int x in Enumerable.Range(3, 3))
            Play.At(x, 0).ChangeBallsType(Balls.Animais);
        Play.Drag((3, 0), (4, 0), (5, 0));
        Play.Settle();
        // The next chain's damage is exactly HeroDamage for three Animais, so the netted chain
        // left none behind.
        Assert.Equal(1000 - Formulas.Instance.HeroDamage(Enumerable.Repeat(Balls.Animais, 3).ToList()), enemy.CurrentLife);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Enemies_PreviewHitResistanceDeathDropsAndTheNextTakesTheRest()
    {
        // Two copies of one enemy, 20 HP each and immune to Animais; only the first by name shows
        // a life bar.
        Play.Level(2, l =>
        {
            l.Enemies[0].HP = 20;
            l.Enemies[0].Imunity = Balls.Animais;
            l.Enemies.Add(l.Enemies[0]);
        });
        var objectives = Play.Find<ObjectiveManager>();
        var enemies = UnityEngine.Object.FindObjectsOfType<Enemy>().OrderBy(e => e.name).ToArray();
        Assert.Equal(new[] { 20, 20 }, enemies.Select(e => e.CurrentLife));
        Assert.Equal(new[] { true, false }, enemies.Select(e => e.lifeBar.activeSelf));

        var chain = Play.Chain(3, Balls.Talrodor);
        // Boxes are counted first because the dna1 check below expects one for the enemy's death
        // plus one per box that broke.
        int boxes = Play.Board.Blocks.Count;
        var held = Play.Hold(chain.Select(c => Play.At(c.x, c.y).gameObject).ToArray());
        // While the chain is still held, the first enemy's label already reads 30/20.
        Assert.Equal("30/20", enemies[0].lifeLabel.text);
        Host.Release(held.Last());
        Play.CloseTutorial("TUTORIAL_FIRST_OBJECTIVE");
        Play.Settle();
        Assert.True(enemies[0] == null);
        Assert.True(enemies[1].lifeBar.activeSelf);
        // The chain's 30 damage kills the first enemy at 20 and carries over: 30 - 20 = 10 off the
        // second's 20 leaves 10, and its life bar comes on.
        Assert.Equal(10, enemies[1].CurrentLife);
        var player = Manager.Instance.PlayerInformation;
        Assert.Equal((1 + boxes - Play.Board.Blocks.Count, 0), (player.Dna1Collected, player.Dna2Collected));
        Assert.Equal("1", GameObject.Find("Dna1(Clone)").GetComponentInChildren<UILabel>().text);
        Assert.Equal(1, objectives.CurrentObjectives[0].currentProgress);

        Play.Drag(Play.Chain(3, Balls.Animais));
        Play.Settle();
        // Immunity: an Animais chain leaves the second enemy at 10.
        Assert.Equal(10, enemies[1].CurrentLife);
        Play.Drag(new[] { Balls.Talrodor, Balls.Meninas, Balls.Torcedores, Balls.Pedaleiros }.Select(c => Play.Chain(3, c)).First(c => c != null));
        Play.Settle();
        Assert.True(enemies[1] == null);
        Assert.Equal(2, objectives.CurrentObjectives[0].currentProgress);

        // With one slot, the waiting enemy takes it when the first dies, with its life bar and the rest of the damage.
        Play.Fresh();
        PlayerPrefs.SetString(Controller.FIRST_OBJECTIVE, "");
        var enemy = LevelInformation.Load(2).Enemies[0];
        enemy.HP = 20;
        Play.Level(2, l => l.Enemies.Clear(), fresh: false);
        var damage = Play.Find<DamageManager>();
        // Only the first enemy position goes to StartGame, so the second copy must wait for that
        // slot.
        damage.StartGame(damage.enemyPositions.Take(1).ToList());
        damage.InitializeStage(new System.Collections.Generic.List<EnemiesInformation> { enemy, enemy });
        foreach (int x in Enumerable.Range(0, 3))
            Play.At(x, 0).ChangeBallsType(Balls.Talrodor);
        Play.Drag((0, 0), (1, 0), (2, 0));
        Play.Settle();
        var next = Assert.Single(UnityEngine.Object.FindObjectsOfType<Enemy>());
        Assert.True(next.lifeBar.activeSelf);
        // The newcomer ends at 10 of its 20 life, the damage beyond the first enemy's 20 carried
        // over.
        Assert.Equal(10, next.CurrentLife);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EndOfLevel_VictoryOwnsTheStageButNoMovesLeftOpensMoreMoves()
    {
        // An objective of 3 and one move make the first chain both win and spend the last move;
        // the win prevails, owning stage 1 and unlocking stage 2.
        var board = Play.Level(1, l => { l.Objectives[0].neededProgress = 3; l.MaxMovementQtt = 1; });
        Play.Drag((3, 2), (3, 1), (3, 0));
        Play.Reach(SceneNames.GameOverScene);
        Host.RunFrames(1);
        var stages = Manager.Instance.PlayerInformation.StageData;
        Assert.Equal(StageStatus.owned, stages.First(s => s.ID == 1).Status);
        Assert.Equal(StageStatus.unlocked, stages.First(s => s.ID == 2).Status);
        Assert.True(Play.Find<GameOverController>().victoryPanel.activeSelf);

        // With an unreachable objective the last move opens NoMoreMovesModal: the board is over
        // and a defeat, yet the game scene stays loaded.
        board = Play.Level(3, l => { l.Objectives[0].neededProgress = 100; l.MaxMovementQtt = 1; });
        Play.Drag(Play.Chain(3));
        Play.CloseTutorial("TUTORIAL_MOVES_INDICATOR");
        Assert.True(Play.Until(() => Play.Find<NoMoreMovesModal>() != null));
        Assert.Equal(BoardState.GameOver, board.BoardState);
        Assert.Equal(GameplayResult.Defeat, board.GameResult);
        Assert.Equal(SceneNames.GameScene, Application.loadedLevelName);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NoChain_BoardShufflesAndHintsBounce()
    {
        var board = Play.Level(2);
        // No hint at load; later at least two pieces of a single type bounce as a hint.
        Assert.DoesNotContain(board.PieceBehaviours, p => p.GetComponent<Animator>().Triggers.Contains("Bounce"));
        Assert.True(Play.Until(() => board.PieceBehaviours.Any(p => p.GetComponent<Animator>().Triggers.Contains("Bounce")), 200));
        Host.RunFrames(30);
        var bounced = board.PieceBehaviours.Where(p => p.GetComponent<Animator>().Triggers.Contains("Bounce")).ToList();
        Assert.True(bounced.Count >= 2);
        Assert.Single(bounced.Select(p => p.ballType).Distinct());

        var before = board.PieceBehaviours.ToDictionary(p => p, p => (p.X, p.Y));
        foreach (var p in board.PieceBehaviours)
            p.ballType = (Balls)((p.X + 2 * p.Y) % 5 + 1);
        Assert.True(Play.Until(() => board.BoardState == BoardState.Shuffling, 900));
        Play.Settle();
        // At least one piece ends in another cell, and the shuffle label is shown.
        Assert.Contains(before, kv => (kv.Key.X, kv.Key.Y) != kv.Value);
        Assert.NotNull(GameObject.Find("lblShuffle(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Resets, sets the MOVES_INDICATOR_KEY and NO_MORE_MOVES_KEY prefs, runs before, then loads
    /// level 3 with one move and an unreachable objective so one chain opens NoMoreMovesModal,
    /// which is returned two frames later.
    /// </summary>
    static NoMoreMovesModal OutOfMoves(Action before = null)
    {
        Play.Fresh();
        PlayerPrefs.SetString(Controller.MOVES_INDICATOR_KEY, "");
        PlayerPrefs.SetString(Controller.NO_MORE_MOVES_KEY, "");
        before?.Invoke();
        Play.Level(3, l => { l.Objectives[0].neededProgress = 100; l.MaxMovementQtt = 1; }, fresh: false);
        Play.Drag(Play.Chain(3));
        Assert.True(Play.Until(() => Play.Find<NoMoreMovesModal>() != null));
        Host.RunFrames(2);
        return Play.Find<NoMoreMovesModal>();
    }

    /// <summary>
    /// Each case names a way out of the modal and the moves it should leave; only the video and
    /// no-ads cases, and buying with enough Shoes, grant any.
    /// </summary>
    [Theory]
    [InlineData("crystals", 5)]
    [InlineData("no crystals", 0)]
    [InlineData("video", 3)]
    [InlineData("video closed", 0)]
    [InlineData("no ads", 3)]
    [InlineData("lucky chance", 0)]
    [InlineData("close", 0)]
    public void MoreMoves_ForCrystalsVideoOrFreeElseDefeat(string way, int moves)
    {
        var modal = OutOfMoves(() =>
        {
            // Ads exist only in the video cases and NO_ADS_KEY is set only for no ads, both before
            // the level loads.
            HZIncentivizedAd.TestHasAd = way.StartsWith("video");
            if (way == "no ads")
                PlayerPrefs.SetString(Controller.NO_ADS_KEY, "");
        });
        var player = Manager.Instance.PlayerInformation;
        Assert.Equal(way.StartsWith("video"), modal.videoWidget.gameObject.activeSelf);
        Assert.Equal(way == "no ads", modal.freeMoves.activeSelf);
        switch (way)
        {
            case "crystals":
                Play.Click("btn_BuyMoves");
                Assert.Equal(20, player.Shoes);
                break;
            case "no crystals":
                player.Shoes = 5;
                Play.Click("btn_BuyMoves");
                Assert.NotNull(GameObject.Find("pnl_ModalLojaDiamente(Clone)"));
                Assert.Equal(5, player.Shoes);
                break;
            case "video":
                Play.Click("btn_VideoMoves");
                Assert.Equal(1, HZIncentivizedAd.Shown);
                // Completion followed by hiding grants 3 moves; hiding alone, as in video closed,
                // grants none.
                HZIncentivizedAd.Emit("incentivized_result_complete", null);
                HZIncentivizedAd.Emit("hide", null);
                break;
            case "video closed":
                Play.Click("btn_VideoMoves");
                HZIncentivizedAd.Emit("hide", null);
                // An audio source started after the ad is hidden still reports playing.
                AudioController.Instance.Play(Resources.Load<AudioClip>("Sounds/any"), loop: true);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
                break;
            case "lucky chance":
                player.Shoes = 5;
                modal.LuckyChanceClick();
                Assert.Equal(5, player.Shoes);
                break;
            case "no ads":
                Play.Click("btn_FreeMoves");
                break;
            case "close":
                Play.Click("btn_EndGame");
                Play.Reach(SceneNames.GameOverScene);
                Host.RunFrames(1);
                Assert.True(Play.Find<GameOverController>().defeatPanel.activeSelf);
                Assert.Empty(Host.Exceptions);
                return;
        }
        Assert.Equal(moves, Play.Find<ObjectiveManager>().MovementsLeft);
        // The modal stays open only when no moves were granted; granted moves are played out with
        // Settle.
        Assert.Equal(moves == 0, modal.gameObject.activeSelf);
        if (moves > 0)
            Play.Settle();
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Pause_MuteBackKeyRetryAndGiveUp()
    {
        var board = Play.Level(2);
        var pause = Play.Find<GameHudManager>().PauseModal;
        // Pausing sets timeScale to 0 and the board to Paused; 15 frames then pass while paused.
        Play.Click("btn_Pause");
        Assert.Equal(BoardState.Paused, board.BoardState);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.activeSelf);
        Host.RunFrames(15);
        // Music and sound mute separately; the music-disabled marker shows, and another music
        // click unmutes only music.
        Play.Click("btn_Music");
        Play.Click("btn_Sound");
        Assert.True(AudioController.Instance.IsMusicMuted && AudioController.Instance.IsSoundMuted);
        Assert.True(pause.GetComponent<PauseModalBehaviour>().musicDisable.activeSelf);
        Play.Click("btn_Music");
        Assert.False(AudioController.Instance.IsMusicMuted);

        // Escape closes the pause, restoring timeScale 1 and AwaitingPlayer; a second Escape
        // pauses again.
        Play.Key(KeyCode.Escape);
        Host.RunFrames(15);
        Assert.False(pause.activeSelf);
        Assert.Equal(BoardState.AwaitingPlayer, board.BoardState);
        Assert.Equal(1f, Time.timeScale);

        Play.Key(KeyCode.Escape);
        Assert.Equal(BoardState.Paused, board.BoardState);
        // Retry without the energy for it plays the no-more-moves sound.
        Play.Click("btn_Sound");
        // A new clip gives the no-more-moves sound an instance to find among the AudioSources.
        board.GameSoundManager.noMoreMoves = new AudioClip();
        // 4 energy is too little to retry; with 20, a retry costs 5 (20 to 15), resets objective
        // progress and passes through LoadingScene back into GameScene.
        Manager.Instance.PlayerInformation.CurrentEnergy = 4;
        Play.Click("btn_Retry");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == board.GameSoundManager.noMoreMoves);
        Manager.Instance.PlayerInformation.CurrentEnergy = 20;
        var objective = Manager.Instance.CurrentLevel.Objectives[1];
        objective.currentProgress = 1;
        Play.Click("btn_Retry");
        Assert.Equal(15, Manager.Instance.PlayerInformation.CurrentEnergy);
        Assert.Equal(0, objective.currentProgress);
        Assert.True(Play.Until(() => Application.loadedLevelName == SceneNames.LoadingScene));
        Play.Reach(SceneNames.GameScene);
        Play.Settle();

        Play.Click("btn_Pause");
        Play.Click("btn_GiveUp");
        Play.Reach(SceneNames.GameOverScene);
        Host.RunFrames(1);
        Assert.True(Play.Find<GameOverController>().defeatPanel.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GameOver_VictoryScoresPaysOutCountsPostsAndOkGoesOn()
    {
        Play.Fresh();
        // A new Id each run keeps the leaderboard entry read below this run's own.
        FB.TestUser = new FB.User { Id = Guid.NewGuid().ToString("N"), Name = "Ana" };
        Play.Level(1, l => l.Objectives[0].neededProgress = 3, fresh: false);
        FaceBookController.instance.Login(_ => { });
        var player = Manager.Instance.PlayerInformation;
        // One key collected in the level; five frames into game over it has become a key, giving
        // (1, 0).
        player.KeysCollected = 1;
        Play.Drag((3, 2), (3, 1), (3, 0));
        Play.Reach(SceneNames.GameOverScene);
        Host.RunFrames(1);
        var over = Play.Find<GameOverController>();
        Assert.True(over.victoryPanel.activeSelf);
        Assert.False(over.defeatPanel.activeSelf);
        // Victory shows 58 points, counts one win in both VictoryTimes and CountVictory, and posts
        // 58 as the Level1 statistic, read back with a one-entry leaderboard query.
        Assert.Equal("58", over.meScore.text);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("VictoryTimes"), PlayerPrefs.GetInt("CountVictory")));
        int posted = 0;
        PlayFab.PlayFabClientAPI.GetLeaderboardAroundCurrentUser(new PlayFab.ClientModels.GetLeaderboardAroundCurrentUserRequest
            { StatisticName = "Level1", MaxResultsCount = 1 }, r => posted = r.Leaderboard[0].StatValue, e => { });
        Assert.Equal(58, posted);
        Host.RunFrames(5);
        Assert.Equal((1, 0), (player.Keys, player.KeysCollected));
        Play.CloseTutorial("TUTORIAL_GAME_OVER");
        Play.Click("btn_Ok");
        Play.Reach(SceneNames.WardrobeScene);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GameOver_DefeatReplaysWithEnergyElseOpensTheEnergyStore()
    {
        Play.Level(2);
        Play.Click("btn_Pause");
        Play.Click("btn_GiveUp");
        Play.Reach(SceneNames.GameOverScene);
        Host.RunFrames(1);
        var over = Play.Find<GameOverController>();
        Assert.True(over.defeatPanel.activeSelf);
        Assert.False(over.victoryPanel.activeSelf);
        var player = Manager.Instance.PlayerInformation;
        // 4 energy opens the energy store and stays on game over; 5 is enough, and the replay
        // spends all of it.
        player.CurrentEnergy = 4;
        Play.Click("btn_Replay");
        Assert.NotNull(GameObject.Find("pnl_ModalEnergia(Clone)"));
        Assert.Equal(SceneNames.GameOverScene, Application.loadedLevelName);
        player.CurrentEnergy = 5;
        Play.Click("btn_Replay");
        Play.Reach(SceneNames.GameScene);
        Assert.Equal(0, player.CurrentEnergy);
        Assert.Empty(Host.Exceptions);
    }
}
