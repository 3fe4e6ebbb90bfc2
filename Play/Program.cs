// The start: does Unity's part for the game's scripts, running frames at a fixed step and reading
// typed commands from standard input; after each it prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Commands
{
    const float Settle = 0.1f;
    static int s_errorsShown;

    public static void Wait(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / Engine.FixedStep);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    static GameObject OpenMenu()
    {
        return UIManager.Instance == null ? null : UIManager.Instance.GetMenuFromStateType(UIManager.Instance.GetState());
    }

    static GameObject FindIn(GameObject root, string name)
    {
        if (root == null)
        {
            return null;
        }
        return root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)");
    }

    // Sends the message to the named object of the open menu, or to the first object in it that
    // has a receiver, as an NGUI button does.
    static string Click(string method, string objectName)
    {
        GameObject menu = OpenMenu();
        if (menu == null)
        {
            return "no menu is open";
        }
        GameObject target = objectName != null ? FindIn(menu, objectName) : null;
        if (target == null)
        {
            target = menu.GetComponentsInChildren<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.GetComponents<MonoBehaviour>().Any(c => Engine.FindMethod(c.GetType(), method) != null));
        }
        if (target == null)
        {
            return "nothing in " + menu.name + " answers " + method;
        }
        target.SendMessage(method);
        return null;
    }

    static string Gesture(string[] words)
    {
        FingerGestures input = UnityEngine.Object.FindObjectOfType<FingerGestures>();
        if (input == null)
        {
            return "no gesture input in this scene";
        }
        bool up = words.Length > 1 && words[1] == "up";
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        switch (words[0])
        {
            case "tap":
                input.RaiseTap(centre);
                break;
            case "swipe":
                input.RaiseSwipe(up ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down, centre + new Vector2(0f, up ? 100f : -100f));
                break;
            case "pinch":
                input.RaisePinch(centre, centre + new Vector2(0f, up ? 150f : -150f));
                break;
            default:
                GameObject selection = words.Length > 1 ? FindIn(OpenMenu(), words[1]) ?? GameObject.Find(words[1]) : null;
                input.RaiseFingerDown(selection);
                break;
        }
        return null;
    }

    // Runs one typed command and returns what the player sees afterwards.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string note = null;
        KeyCode key;
        if (words.Length == 0)
        {
            return Status();
        }
        if (words[0] == "wait" && words.Length > 1)
        {
            Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
            return Status();
        }
        if (words[0] == "click" && words.Length > 1)
        {
            note = Click(words[1], words.Length > 2 ? words[2] : null);
        }
        else if (words[0] == "tap" || words[0] == "swipe" || words[0] == "pinch" || words[0] == "finger")
        {
            note = Gesture(words);
        }
        else if (Enum.TryParse(words[0] == "Up" || words[0] == "Down" ? words[0] + "Arrow" : words[0], out key))
        {
            Engine.Press(key);
        }
        else
        {
            return "commands: a key (Up Down Space K F S M D I C L T R), tap, swipe up|down, pinch up|down, finger [object], click <Method> [object], wait <seconds>";
        }
        Wait(Settle);
        return (note != null ? note + "\n" : "") + Status();
    }

    public static string Status()
    {
        List<string> lines = new List<string>();
        GjGameManager game = GjGameManager.Instance;
        GjLevel level = GjGameProgressManager.CurrentLevel;
        lines.Add("menu: " + (UIManager.Instance != null ? UIManager.Instance.GetState().ToString() : "-")
            + " | game: " + (game != null ? game.CurrentGameState.ToString() : "-")
            + " | score " + GjPlayer.levelScore + " | pills " + GjPlayer.levelCoins + " | high score " + GjPlayer.highScore
            + (level != null ? " | level " + level.levelNumber + " section " + level.CurrentSectionNumber : ""));
        if (game != null && GjPlayerController.instance != null)
        {
            List<string> flags = Enum.GetValues(typeof(PowerUpFlags)).Cast<PowerUpFlags>().Where(f => f != PowerUpFlags.none && game.powerUps.IsSet(f)).Select(f => f.ToString()).ToList();
            lines.Add("time x" + Time.timeScale.ToString("0.##") + (game.isPaused ? " paused" : "")
                + " | " + (GjPlayerController.instance.IsPlayerDead() ? "dead" : "alive")
                + " | save-mes used " + GjPlayerController.instance.saveMesUsed
                + " | aberration bonus " + GjPlayer.aberrationBonus
                + " | power-ups " + (flags.Count > 0 ? string.Join(",", flags) : "none")
                + " | obstacles ahead " + UnityEngine.Object.FindObjectsOfType<GjObstacle>().Count(o => o.transform.position.x > GjPlayerController.instance.playerWhite.transform.position.x));
        }
        GameObject menu = OpenMenu();
        if (menu != null)
        {
            IEnumerable<string> labels = menu.GetComponentsInChildren<UILabel>().Select(l => (l.transform.parent != menu.transform && l.name == "Label" ? l.transform.parent.name : l.name) + "=" + l.text);
            lines.Add("labels: " + string.Join(", ", labels));
        }
        s_errorsShown = Math.Min(s_errorsShown, Engine.Errors.Count);
        for (; s_errorsShown < Engine.Errors.Count; s_errorsShown++)
        {
            lines.Add("error: " + Engine.Errors[s_errorsShown]);
        }
        return string.Join("\n", lines);
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        InputMode mode = InputMode.Tap;
        int at = Array.IndexOf(args, "--input");
        if (at >= 0 && at + 1 < args.Length)
        {
            mode = (InputMode)Enum.Parse(typeof(InputMode), args[at + 1], true);
        }
        Debug.unityLogger.logEnabled = Array.IndexOf(args, "--log") >= 0;
        Scenes.Start(mode);
        Commands.Wait(0.5f);
        Console.WriteLine(Commands.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(Commands.Run(line));
            }
        }
        return 0;
    }
}
