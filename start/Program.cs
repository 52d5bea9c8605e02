// The start: does the engine's part in place of Unity. It builds the alley scene from the game's
// classes, runs the stand-in's frame loop and takes typed commands in place of mouse and keys.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Scene.Build();
        string line;
        // The loop runs until standard input ends or a script calls Application.Quit, which sets
        // quitRequested.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Run(line);
        Console.WriteLine("The game quits.");
        return 0;
    }

    /// <summary>Carries out one typed command.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # do nothing, so a command script can
        // carry its own comments.
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        float seconds;
        switch (words[0])
        {
            // Seconds become frames at 60 a second. For example, "wait 0.5" runs Math.Round(30) =
            // 30 frames. A missing or unparsable number falls through to the unknown-command
            // message.
            case "wait" when words.Length == 2 && float.TryParse(words[1], out seconds):
                Frames((int)Math.Round(seconds * 60f));
                break;
            case "point":
                Point(words);
                break;
            case "down":
                Press(KeyCode.Mouse0);
                break;
            case "up":
                // The release only counts once a frame has run with the button no longer held.
                Input.held.Remove(KeyCode.Mouse0);
                Frames(1);
                break;
            case "click":
                // Press holds the button for one frame, so that frame sees a fresh mouse-down;
                // "up" then releases it. Nothing is pressed when the target cannot be found.
                if (Point(words))
                {
                    Press(KeyCode.Mouse0);
                    Run("up");
                }
                break;
            case "key" when words.Length == 2 && words[1].Length == 1 && words[1][0] >= '1' && words[1][0] <= '3':
                // The digit is an offset from Alpha1. For example, "key 2" gives Alpha1 + 1 =
                // Alpha2. The key is released without a frame, so it counts as down for exactly
                // the one frame Press runs.
                Press(KeyCode.Alpha1 + (words[1][0] - '1'));
                Input.held.Remove(KeyCode.Alpha1 + (words[1][0] - '1'));
                break;
            case "status":
                Status();
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++)
            EngineLoop.Frame();
    }

    static void Press(KeyCode key)
    {
        Input.held.Add(key);
        Frames(1);
    }

    /// <summary>
    /// Moves the pointer over a scene object (NAME, or NAME#N for the N-th of that name) or over the
    /// ground at X Z, and runs a frame.
    /// </summary>
    static bool Point(string[] words)
    {
        GameObject target = null;
        Vector3 spot;
        float x, z;
        // Two numbers are read as a ground point at y 0. This check comes first, so a name is only
        // looked up when the words are not two numbers.
        if (words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out z))
            spot = new Vector3(x, 0f, z);
        else if (words.Length == 2 && (target = Find(words[1])) != null)
            spot = target.transform.position;
        else
        {
            Console.WriteLine("no object named " + string.Join(" ", words.Skip(1)));
            return false;
        }
        // A ground point leaves underPointer null, so that click reaches no object.
        EngineLoop.underPointer = target;
        Input.mousePosition = Camera.main.WorldToScreenPoint(spot);
        Frames(1);
        return true;
    }

    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int n = 1;
        // With "Frame#3" the third object named Frame is returned. Text after # that is not a
        // number gives null. A count of 0 or fewer, or more than exist, also gives null through
        // ElementAtOrDefault.
        if (parts.Length == 2 && !int.TryParse(parts[1], out n))
            return null;
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0]).Select(t => t.gameObject).ElementAtOrDefault(n - 1);
    }

    static void Status()
    {
        DonePlayerMovement player = Singleton<DonePlayerMovement>.Instance;
        CursorController cursors = Singleton<CursorController>.Instance;
        CameraController camera = Singleton<CameraController>.Instance;
        // The first active cursor is reported, checked in the order arrow, eye, knock.
        CursorBase cursor = new[] { cursors.cursorArrow, cursors.cursorEye, cursors.cursorKnock }.FirstOrDefault(c => c.gameObject.activeSelf);
        Console.WriteLine(string.Format("time {0:0.00} s, player at {1}, cursor {2}, engaged: {3}, camera clip at {4:0.00} s",
            Time.time, player.transform.position, cursor == null ? "none" : cursor.name,
            player.currentEngagement == null ? "none" : player.currentEngagement.name,
            camera.cameraAnimation[camera.cameraAnimation.clip.name].time));
    }
}
