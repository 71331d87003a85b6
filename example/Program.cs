// The start: Unity's part and no more. It registers the scenes and prefabs, loads the first scene, then turns each
// typed line into a player's touch, runs frames until the game waits for the player again, and prints the scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    const int MaxFrames = 3600, DragFrames = 5;
    const string Usage = @"Commands, one per line:
  press <button>   click the named button (the buttons on screen are listed after each command)
  stage <n>        tap stage n on the map
  x,y x,y ...      drag a chain over these board cells (x = column from the left, y = row from the bottom)
  back             press the device back key (Escape)
  frames <n>       let n frames (1/30 s each) run
  help             this text
Board letters: T talrodor, A animais, M meninas, O torcedores, P peladeiros, C converter (its colour after it),
  Y crystal, K key, D dynamite, L mud, V cauldron, E tooth; * bomb, # net; [] block, . empty.
End of input ends the run; progress stays in the PlayerPrefs file (PLAYERPREFS_PATH, default ./playerprefs.json).";

    static void Main()
    {
        Scenes.RegisterAll();
        Host.LoadScene(Scenes.First);
        Settle("");
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string scene = Application.loadedLevelName;
            try
            {
                if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) continue;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception: " + (e is TargetInvocationException t ? t.InnerException : e));
            }
            Settle(scene);
            Show();
        }
        // Closing the app takes its focus away.
        Host.Focus(false);
    }

    /// <summary>Does one command; false when there is nothing new to show.</summary>
    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "help":
                Console.WriteLine(Usage);
                return false;
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int n):
                Host.RunFrames(n);
                return true;
            case "back":
                Host.PressKey(KeyCode.Escape);
                Host.RunFrames(1);
                return true;
            case "press" when words.Length == 2:
                var button = Buttons().LastOrDefault(b => b.name == words[1]);
                if (button == null) return Fail("No button " + words[1] + " here.");
                // NGUI's camera sends OnClick to the clicked collider's object.
                foreach (var mb in button.transform.GetComponents<MonoBehaviour>())
                    mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, null);
                return true;
            case "stage" when words.Length == 2 && int.TryParse(words[1], out int id):
                var stage = UnityEngine.Object.FindObjectsOfType<StageID>().FirstOrDefault(s => s.ID == id);
                if (stage == null) return Fail("No stage " + id + " here.");
                Host.Release(stage.gameObject);
                Host.RunFrames(1);
                return true;
        }
        if (words.All(w => w.Split(',').Length == 2 && w.Split(',').All(c => int.TryParse(c, out _))))
            return Drag(words.Select(w => w.Split(',').Select(int.Parse).ToArray()).ToArray());
        return Fail("Unknown command; type help.");
    }

    static bool Fail(string message)
    {
        Console.WriteLine(message);
        return false;
    }

    /// <summary>
    /// Presses the first cell's piece, moves over the others and releases on the last, a few frames apart as a
    /// finger would.
    /// </summary>
    static bool Drag(int[][] cells)
    {
        if (Application.loadedLevelName != SceneNames.GameScene || BoardManager.instance.Matrix == null) return Fail("No board here.");
        var pieces = cells.Select(c => PieceAt(BoardManager.instance, c[0], c[1])).ToArray();
        if (pieces.Any(p => p == null)) return Fail("Some cell has no piece.");
        Host.Press(pieces[0].gameObject);
        Host.RunFrames(DragFrames);
        foreach (var p in pieces.Skip(1))
        {
            Host.Enter(p.gameObject);
            Host.RunFrames(DragFrames);
        }
        Host.Release(pieces[pieces.Length - 1].gameObject);
        Host.RunFrames(1);
        return true;
    }

    /// <summary>The piece whose cell this is (a node's ball may still name a piece that has fallen on).</summary>
    static PieceBehaviour PieceAt(BoardManager board, int x, int y) => board.PieceBehaviours.LastOrDefault(p => p && p.X == x && p.Y == y);

    static GameObject[] Buttons() => UnityEngine.Object.FindObjectsOfType<UIButton>()
        .Where(b => b.isEnabled && b.GetComponent<BoxCollider>() != null && b.GetComponent<BoxCollider>().enabled)
        .Select(b => b.gameObject).ToArray();

    /// <summary>
    /// Runs frames until the game waits for the player: not loading, every new object started (in Unity, Start runs
    /// before any input reaches it), no one-shot tween playing and, in the game scene, a board waiting for a chain,
    /// paused, or a tutorial or the more-moves modal up. A new scene gets a moment to settle.
    /// </summary>
    static void Settle(string scene)
    {
        int calm = 0;
        Host.RunFrames(1);
        for (int i = 0; i < MaxFrames; i++)
        {
            if (Waiting() && (Application.loadedLevelName == scene || ++calm > 60)) return;
            if (!Waiting()) calm = 0;
            Host.RunFrames(1);
        }
        Console.WriteLine("(still busy after " + MaxFrames + " frames)");
    }

    static bool Waiting()
    {
        string scene = Application.loadedLevelName;
        if (scene == Scenes.First || scene == SceneNames.LoadingScene || Host.Starting) return false;
        if (UnityEngine.Object.FindObjectsOfType<UITweener>().Any(t => t.enabled && t.style == UITweener.Style.Once)) return false;
        if (scene != SceneNames.GameScene || GameObject.FindGameObjectWithTag("Tutorial") != null) return true;
        switch (BoardManager.instance.BoardState)
        {
            case BoardState.AwaitingPlayer:
            case BoardState.Paused:
                return true;
            case BoardState.GameOver:
                return UnityEngine.Object.FindObjectOfType<NoMoreMovesModal>() != null;
            default:
                return false;
        }
    }

    static void Show()
    {
        string scene = Application.loadedLevelName;
        Console.WriteLine("== " + scene + " ==");
        var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => !string.IsNullOrEmpty(l.text));
        Console.WriteLine("labels: " + string.Join(" | ", labels.Select(l => l.name + ": " + l.text)));
        Console.WriteLine("buttons: " + string.Join(" ", Buttons().Select(b => b.name).Distinct()));
        if (scene == SceneNames.MapScene)
            Console.WriteLine("stages: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<StageID>()
                .Select(s => s.ID + " " + s.GetComponent<SpriteRenderer>().sprite?.name?.Replace("stage_", ""))));
        if (scene == SceneNames.GameScene && BoardManager.instance.Matrix != null)
            ShowBoard(BoardManager.instance);
    }

    static void ShowBoard(BoardManager board)
    {
        var m = board.Matrix;
        for (int y = m.GetLength(1) - 1; y >= 0; y--)
        {
            string row = y.ToString().PadLeft(2) + " ";
            for (int x = 0; x < m.GetLength(0); x++)
                row += " " + Cell(board, m[x, y], x, y);
            Console.WriteLine(row.TrimEnd());
        }
        Console.WriteLine("   " + string.Concat(Enumerable.Range(0, m.GetLength(0)).Select(x => x.ToString().PadLeft(3))));
        var walls = board.Barriers.Where(b => b).Select(b => b.X + "," + b.Y + " " + string.Join("+", b.barrierType));
        if (walls.Any()) Console.WriteLine("walls: " + string.Join(", ", walls));
        var objectives = UnityEngine.Object.FindObjectOfType<ObjectiveManager>();
        Console.WriteLine("state: " + board.BoardState + "  moves left: " + objectives.MovementsLeft);
        Console.WriteLine("objectives: " + string.Join(", ", objectives.CurrentObjectives.Select(o =>
            o.objectiveType + (o.objectiveType == ObjectiveType.CollectBalls ? " " + o.ballType : o.objectiveType == ObjectiveType.DestroyObjects ? " " + o.destructibleType : "")
            + " " + o.currentProgress + "/" + o.neededProgress)));
        var enemies = UnityEngine.Object.FindObjectsOfType<Enemy>();
        if (enemies.Any()) Console.WriteLine("enemies: " + string.Join(", ", enemies.Select(e => e.name + " life " + e.CurrentLife + "/" + e.totalLife)));
    }

    static string Cell(BoardManager board, Lanvolio.Game.Shared.Node node, int x, int y)
    {
        var piece = PieceAt(board, x, y);
        if (piece == null)
            return board.Blocks.Any(b => b && b.X == x && b.Y == y) ? "[]" : node.INVALID ? "  " : ". ";
        string mark = piece is ConverterBall c ? Letter(c.converterType).ToString().ToLower() : piece.IsBomb ? "*" : node.HasNet ? "#" : " ";
        return Letter(piece.ballType) + mark;
    }

    static char Letter(Balls type) => "?TAMOPCYKDLVE"[(int)type];
}
