using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game the way the Unity player would: builds the scene, runs frames at 60 per second
/// and feeds the commands of a file or of standard input as touches and button clicks.
/// </summary>
public static class Program
{
    public static int Main(string[] _args)
    {
        TextReader input = _args.Length > 0 ? File.OpenText(_args[0]) : Console.In;
        Host.Launch();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (!Host.Run(line))
            {
                break;
            }
        }
        Host.Quit();
        return 0;
    }
}

/// <summary>
/// The host's side of the game: launch, frames, input and the commands.
/// </summary>
public static class Host
{
    const float FrameTime = 1f / 60f;

    public static void Launch()
    {
        EngineHost.Reset();
        Scene.Build();
        Frame();
    }

    public static void Quit()
    {
        EngineHost.Quit();
    }

    public static void Frame()
    {
        EngineHost.Frame(FrameTime);
    }

    public static void Wait(float _seconds)
    {
        for (int i = 0; i < Mathf.Round(_seconds / FrameTime); i++)
        {
            Frame();
        }
    }

    /// <summary>
    /// A finger down for one frame, then up.
    /// </summary>
    public static void Tap()
    {
        Input.SetTouch(TouchPhase.Began);
        Frame();
        Input.SetTouch(TouchPhase.Ended);
        Frame();
        Input.ClearTouch();
    }

    public static void Hold(float _seconds)
    {
        Input.SetTouch(TouchPhase.Began);
        Frame();
        Input.SetTouch(TouchPhase.Stationary);
        Wait(_seconds);
        Input.SetTouch(TouchPhase.Ended);
        Frame();
        Input.ClearTouch();
    }

    /// <summary>
    /// The click of a button wired to Type.Method on the active object of that type; Type@name
    /// picks the object by name, Type@N the Nth one, when several are active. Returns what the
    /// method returns.
    /// </summary>
    public static object Click(string _target, params string[] _args)
    {
        int dot = _target.LastIndexOf('.');
        string typeName = _target.Substring(0, dot);
        string method = _target.Substring(dot + 1);
        string objectName = null;
        int at = typeName.IndexOf('@');
        if (at >= 0)
        {
            objectName = typeName.Substring(at + 1);
            typeName = typeName.Substring(0, at);
        }
        Type type = typeof(GameManager).Assembly.GetType(typeName) ?? typeof(EngineHost).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
        if (type == null)
        {
            throw new ArgumentException("no type " + typeName);
        }
        Component[] active = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToArray();
        int index;
        Component target = int.TryParse(objectName, out index) ? active.ElementAtOrDefault(index - 1) : active.FirstOrDefault(o => objectName == null || o.name == objectName);
        if (target == null)
        {
            throw new ArgumentException("no active " + typeName + (objectName != null ? "@" + objectName : ""));
        }
        MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).First(m => m.Name == method && m.GetParameters().Length == _args.Length);
        object[] values = info.GetParameters().Select((p, i) => Convert.ChangeType(_args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result = info.Invoke(target, values);
        Frame();
        return result;
    }

    /// <summary>
    /// One line: page, score, level coins, total coins, best, player type, ball position, dead, open
    /// popup.
    /// </summary>
    public static string State()
    {
        GameManager game = GameManager.Instance;
        PlayerManager players = game.playerManager;
        Vector3 ball = players.currentPlayer != null ? players.currentPlayer.transform.position : Vector3.zero;
        MenuPopup popup = UnityEngine.Object.FindObjectsOfType<MenuPopup>().FirstOrDefault(p => p.transform.GetChild(0).gameObject.activeSelf);
        return string.Format(CultureInfo.InvariantCulture, "page={0} score={1} levelCoins={2} coins={3} best={4} player={5} ball=({6:0.00},{7:0.00}) dead={8} popup={9}",
            UIManager.Instance.currentPageIndex, game.ActualScore, game.LevelCollectCoins, game.TotalCoins, game.BestScore,
            players.currentPlayerType, ball.x, ball.y, PlayerManager.isPlayerDead, popup != null ? popup.name : "none");
    }

    /// <summary>
    /// Runs one command line; false on quit.
    /// </summary>
    public static bool Run(string _line)
    {
        string[] parts = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (parts[0])
            {
                case "wait":
                    Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Tap();
                    break;
                case "hold":
                    Hold(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(parts[1], parts.Skip(2).ToArray());
                    break;
                case "pause":
                    EngineHost.ApplicationPause(true);
                    Frame();
                    break;
                case "resume":
                    EngineHost.ApplicationPause(false);
                    Frame();
                    break;
                case "state":
                    Console.WriteLine(State());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.WriteLine("error: " + inner.Message);
        }
        return true;
    }
}
