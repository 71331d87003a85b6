// Drives the game as a player would: a fresh install, the start's scenes, taps, drags and keys, frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>A fresh install in a fresh process: no objects, no PlayerPrefs, the game's and services' statics reset.</summary>
    public static void Fresh()
    {
        Scenes.RegisterAll();
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.json");
        Host.Reset();
        Controller.CURRENT_LEVEL = 1;
        Controller.IsVictorious = Controller.IsFacebookLogin = false;
        Controller.SHOW_INTRO = true;
        Controller.ADS_PER_LEVEL = Controller.LEFT_MOVES = Controller.TOTAL_MOVES = 0;
        Formulas.Instance.ResetTotalScore();
        FB.Logout();
        FB.TestUser = null;
        FB.TestInvitees = null;
        HZIncentivizedAd.TestHasAd = RevMob.TestHasAd = false;
        HZIncentivizedAd.Shown = RevMob.Shown = 0;
        ELANNotification.Sent.Clear();
        GoogleAnalyticsV3.Logged.Clear();
        Localization.language = "English";
    }

    /// <summary>Fresh, then the first scene: Manager wakes; no frame has run yet.</summary>
    public static Manager Launch()
    {
        Fresh();
        Host.LoadScene(Scenes.First);
        return Manager.Instance;
    }

    /// <summary>The game scene of a level as the pre-game's Play leaves it, run until the player has the board.</summary>
    public static BoardManager Level(int id, Action<LevelInformation> edit = null, bool fresh = true)
    {
        if (fresh)
            Fresh();
        Host.LoadScene(Scenes.First);
        Host.RunFrames(1);
        Manager.Instance.CurrentLevel = LevelInformation.Load(id);
        edit?.Invoke(Manager.Instance.CurrentLevel);
        Controller.CURRENT_LEVEL = id;
        Host.LoadScene(SceneNames.GameScene);
        var board = BoardManager.instance;
        Assert.True(Until(() => board.BoardState == BoardState.AwaitingPlayer || Tutorial() != null, 300));
        if (Tutorial() != null)
            Click("btn_TutorialOk");
        Settle();
        Host.RunFrames(2);
        return board;
    }

    public static BoardManager Board => BoardManager.instance;

    public static bool Until(Func<bool> cond, int frames = 600) => Host.RunUntil(cond, frames);

    /// <summary>Runs until the board waits for the player again.</summary>
    public static void Settle() => Assert.True(Until(() => Board.BoardState == BoardState.AwaitingPlayer
        && !Board.PieceBehaviours.Any(p => p && (p.IsMoving || p.HasMovement)), 900), "board state " + Board.BoardState);

    /// <summary>Runs until the scene is loaded, through the loading scene.</summary>
    public static void Reach(string scene) => Assert.True(Until(() => Application.loadedLevelName == scene, 600), "in " + Application.loadedLevelName);

    /// <summary>Waits for the tutorial window with that text and closes it.</summary>
    public static void CloseTutorial(string key)
    {
        Assert.True(Until(() => Tutorial() != null), "no tutorial " + key);
        Assert.Equal(Localization.Get(key), Find<TutorialPanel>().lblText.text);
        Click("btn_TutorialOk");
    }

    public static GameObject Tutorial() => GameObject.FindGameObjectWithTag("Tutorial");

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>The player's touch on the active, enabled button of that name (the newest one), as NGUI sends it.</summary>
    public static void Click(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<UIButton>().LastOrDefault(b => b.name == name);
        Assert.True(button != null, "no button " + name);
        foreach (var mb in button.GetComponents<MonoBehaviour>())
            mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, null);
        Host.RunFrames(1);
    }

    public static void Key(KeyCode key)
    {
        Host.PressKey(key);
        Host.RunFrames(1);
    }

    /// <summary>A tap on a map stage.</summary>
    public static void Tap(int stage)
    {
        Host.Release(UnityEngine.Object.FindObjectsOfType<StageID>().First(s => s.ID == stage).gameObject);
        Host.RunFrames(1);
    }

    public static PieceBehaviour At(int x, int y) => Board.Matrix[x, y].ball;

    /// <summary>Presses the first cell's piece, moves over the others and releases on the last.</summary>
    public static void Drag(params (int x, int y)[] cells)
    {
        var pieces = Hold(cells.Select(c => At(c.x, c.y).gameObject).ToArray());
        Host.Release(pieces[pieces.Length - 1]);
        Host.RunFrames(1);
    }

    /// <summary>Presses the first cell's piece and moves over the others, without lifting the finger.</summary>
    public static GameObject[] Hold(params GameObject[] pieces)
    {
        Host.Press(pieces[0]);
        Host.RunFrames(3);
        foreach (var p in pieces.Skip(1))
        {
            Host.Enter(p);
            Host.RunFrames(3);
        }
        return pieces;
    }

    /// <summary>Cells of a same-colour chain of plain pieces the player can drag, of the given colour if one is given.</summary>
    public static (int x, int y)[] Chain(int length, Balls colour = Balls.None)
    {
        var m = Board.Matrix;
        bool Plain(int x, int y) => x >= 0 && y >= 0 && x < m.GetLength(0) && y < m.GetLength(1) && m[x, y].ball != null
            && m[x, y].ball.GetType() == typeof(PieceBehaviour) && !m[x, y].HasNet
            && m[x, y].ball.GetComponent<Collider2D>().enabled;
        List<(int, int)> Extend(List<(int x, int y)> path)
        {
            if (path.Count == length) return path;
            var (x, y) = path[path.Count - 1];
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                {
                    int nx = x + dx, ny = y + dy;
                    if (!Plain(nx, ny) || path.Contains((nx, ny)) || m[nx, ny].ball.ballType != m[x, y].ball.ballType
                        || Board.HasBarriersInPath(x, y, nx, ny)) continue;
                    var found = Extend(new List<(int x, int y)>(path) { (nx, ny) });
                    if (found != null) return found;
                }
            return null;
        }
        for (int x = 0; x < m.GetLength(0); x++)
            for (int y = 0; y < m.GetLength(1); y++)
                if (Plain(x, y) && (colour == Balls.None || m[x, y].ball.ballType == colour))
                {
                    var found = Extend(new List<(int x, int y)> { (x, y) });
                    if (found != null) return found.ToArray();
                }
        return null;
    }

    /// <summary>Drags a chain of that length and waits for the board to be the player's again.</summary>
    public static (int x, int y)[] PlayChain(int length = 3, Balls colour = Balls.None)
    {
        var cells = Chain(length, colour);
        Assert.NotNull(cells);
        Drag(cells);
        Settle();
        return cells;
    }

    /// <summary>Makes a hero of that colour the active one at the given level, as the wardrobe would.</summary>
    public static void Activate(Balls colour, int level)
    {
        var heroes = Manager.Instance.PlayerInformation.Heros.Where(h => h.ballType == colour).ToList();
        heroes.ForEach(h => h.AtiveHero = false);
        heroes[0].AtiveHero = true;
        heroes[0].level = level;
    }

    public static GameObject Prefab(string path) => Resources.Load<GameObject>(path);

    /// <summary>Puts a copy of a Game/Pieces prefab on a board cell, as the specials step does.</summary>
    public static T Place<T>(string piece, int x, int y) where T : PieceBehaviour
    {
        var old = At(x, y);
        var go = (GameObject)UnityEngine.Object.Instantiate(Prefab("Game/Pieces/" + piece));
        Host.RunFrames(1);
        go.transform.parent = Board.transform;
        go.transform.position = Board.Matrix[x, y].Position;
        var p = go.GetComponent<T>();
        p.OnPositionChange(x, y);
        if (old != null)
            UnityEngine.Object.Destroy(old.gameObject);
        return p;
    }

    /// <summary>A wall piece on a cell, as the map's barrier layer makes one.</summary>
    public static Barrier Wall(int x, int y, params BarrierType[] sides)
    {
        var wall = new GameObject("wall").AddComponent<Barrier>();
        wall.barrierType = sides.ToList();
        wall.X = x;
        wall.Y = y;
        return wall;
    }
}
