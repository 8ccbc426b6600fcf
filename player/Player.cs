using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the main scene, runs its frames at the frame rate the game sets, and takes typed
/// commands, one a line, giving back what each brings. Settings, on the command line or in the
/// environment: --data DIR (GAME_DATA), the data folder; --board FILE (GAME_BOARD), the leaderboards' file.
/// </summary>
public class Player
{
    public bool quit;

    public static void Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA"), board = Environment.GetEnvironmentVariable("GAME_BOARD");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            if (args[i] == "--board") board = args[i + 1];
        }
        var player = new Player(data ?? Path.Combine(AppContext.BaseDirectory, "data"), board);
        Console.Write(player.Start());
        string line;
        while (!player.quit && (line = Console.ReadLine()) != null) Console.Write(player.Do(line));
    }

    public Player(string dataPath, string boardFile)
    {
        Application.persistentDataPath = Path.GetFullPath(dataPath);
        CloudSocial.boardFile = boardFile == null ? null : Path.GetFullPath(boardFile);
    }

    static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public string Start()
    {
        return Capture(() =>
        {
            Engine.Reset();
            MainScene.RegisterAssets();
            Engine.RegisterScene(MainScene.Name, MainScene.Build);
            Engine.LoadScene(MainScene.Name);
            Run(1);
            Console.Write(Look());
        });
    }

    public string Do(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        return Capture(() =>
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "": return;
                case "look": Console.Write(Look()); return;
                case "quit": quit = true; return;
                case "wait": Run(float.Parse(arg)); break;
                case "tap": Tap(arg); break;
                case "drag": Drag(arg.Split(' ')); break;
                case "type": Type(arg); break;
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "key":
                    if (arg.ToLowerInvariant() != "escape") { Console.WriteLine("keys: escape"); return; }
                    Engine.KeyDown(KeyCode.Escape);
                    break;
                default:
                    Console.WriteLine("commands: look, tap NAME, drag X Y up|down|left|right, type TEXT, key escape, pause, resume, wait SECONDS, quit");
                    return;
            }
            if (parts[0] != "wait") Run(1.2f);
            if (Engine.quitRequested) { quit = true; Console.WriteLine("the game quit"); return; }
            Console.WriteLine("page: " + UISceneManager.current.currentPageID);
            if (parts[0] == "drag") Console.Write(Board());
        });
    }

    static void Run(float seconds)
    {
        int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
        for (int i = 0; i < seconds * fps && !Engine.quitRequested; i++) Engine.Frame(1f / fps);
    }

    static Vector2 Center(Component c)
    {
        var rt = (RectTransform)c.transform;
        return (Vector2)rt.position + rt.rect.center;
    }

    static string LabelOf(Component c)
    {
        return string.Join(" ", c.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != ""));
    }

    /// <summary>Whether a tap at the centre reaches it, and not something drawn over it.</summary>
    static bool Reachable(Component c)
    {
        var handler = EventSystem.Handler<IPointerClickHandler>(EventSystem.current.Raycast(Center(c))) as Component;
        return handler != null && handler.gameObject == c.gameObject;
    }

    static void Tap(string name)
    {
        var target = UnityEngine.Object.FindObjectsOfType<Behaviour>()
            .Where(b => (b is Button || b is Clickable) && (string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase)
                || (LabelOf(b) + " ").StartsWith(name + " ", StringComparison.OrdinalIgnoreCase)))
            .OrderBy(b => !Reachable(b)).FirstOrDefault();
        if (target == null) { Console.WriteLine("no visible button " + name); return; }
        if (!Reachable(target)) Console.WriteLine(name + " is covered");
        var button = target as Button;
        if (button != null && !button.interactable) Console.WriteLine(name + " can't be tapped");
        EventSystem.current.PointerDown(Center(target));
        EventSystem.current.PointerUp(Center(target));
    }

    static void Drag(string[] args)
    {
        var box = VisibleBox();
        int x, y;
        var dirs = new[] { "up", "down", "left", "right" };
        int dir = args.Length == 3 ? Array.IndexOf(dirs, args[2].ToLowerInvariant()) : -1;
        if (box == null || dir < 0 || !int.TryParse(args[0], out x) || !int.TryParse(args[1], out y))
        {
            Console.WriteLine(box == null ? "no board" : "drag X Y up|down|left|right");
            return;
        }
        var from = Cell(box, x, y);
        var way = new[] { new Vector2(0, 1), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(1, 0) }[dir];
        var es = EventSystem.current;
        es.PointerDown(from);
        foreach (var d in new[] { 30f, 110f, BlockView.BlockSize }) es.PointerMove(from + way * d);
        es.PointerUp(from + way * BlockView.BlockSize);
    }

    /// <summary>The topmost visible board.</summary>
    static GameBox VisibleBox()
    {
        return UnityEngine.Object.FindObjectsOfType<GameBox>().LastOrDefault();
    }

    /// <summary>The screen point at the centre of a board's cell.</summary>
    public static Vector2 Cell(GameBox box, int x, int y)
    {
        var panel = (RectTransform)box.transform.Find("Panel");
        return (Vector2)panel.position + panel.rect.min + new Vector2(x + 0.5f, y + 0.5f) * BlockView.BlockSize;
    }

    static void Type(string text)
    {
        var field = UnityEngine.Object.FindObjectOfType<InputField>();
        if (field == null) Console.WriteLine("no input field");
        else field.text = text;
    }

    static string Board()
    {
        var box = VisibleBox();
        if (box == null) return "";
        var grid = new string[4, 5];
        foreach (var v in box.GetComponentsInChildren<BlockView>())
            for (int i = 0; i < v.size.x; i++)
                for (int j = 0; j < v.size.y; j++)
                    grid[v.position.x + i, v.position.y + j] = v.id;
        var text = "board:\n";
        for (int j = 4; j >= 0; j--)
            text += string.Concat(Enumerable.Range(0, 4).Select(i => grid[i, j] ?? "空")) + "\n";
        return text;
    }

    /// <summary>The current page, each visible text, button and input field, and the board when one is visible.</summary>
    public static string Look()
    {
        var text = "page: " + UISceneManager.current.currentPageID + "\n";
        foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            var button = go.GetComponent<Button>();
            var t = go.GetComponent<Text>();
            var input = go.GetComponent<InputField>();
            if (button != null)
                text += "button: " + LabelOf(button) + (!button.interactable ? " (can't be tapped)" : !Reachable(button) ? " (covered)" : "") + "\n";
            else if (go.GetComponent<RankItem>() != null) text += "row: " + LabelOf(go.transform) + "\n";
            else if (input != null) text += "input: " + input.text + "\n";
            else if (t != null && t.text != "" && t.GetComponentInParent<Button>() == null && t.GetComponentInParent<RankItem>() == null)
                text += "text: " + Regex.Replace(t.text, "<[^>]+>", "").Replace("\n", " ").Trim() + "\n";
        }
        return text + Board();
    }
}
