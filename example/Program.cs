// The start: does the engine player's part and no more. It loads the demo level, turns each line of
// standard input into held keys or a touch for some frames, steps the engine and prints what the
// player would see: the frame, the level, the controlled character, each character's place and state.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
    static TextWriter output;

    public static int Main(string[] args)
    {
        // PlayerPrefs and the save slots live in save/ under the working folder, so a second run
        // goes on from the first.
        string save = Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(save);

        // The game's own log (Debug.Log) goes to save/player.log, as a player build writes its log
        // file; standard output carries one line per command.
        output = Console.Out;
        StreamWriter log = new StreamWriter(Path.Combine(save, "player.log"), false, Encoding.UTF8);
        log.AutoFlush = true;
        Console.SetOut(log);

        Host.Reset(save);
        Host.SetScreen(1024, 768);
        // Started with "handheld", the player runs as on a phone, which takes touches.
        if (Array.IndexOf(args, "handheld") >= 0)
        {
            Host.SetDeviceType(DeviceType.Handheld);
        }
        // The player reports the machine's network, as the engine's player does.
        Host.SetInternetReachability(System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
        DemoLevel.Register();
        Application.LoadLevel(DemoLevel.FirstLevel);

        string line;
        int lineNumber = 0;
        while ((line = Console.In.ReadLine()) != null)
        {
            lineNumber++;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string error = Run(line);
            if (error != null)
            {
                Console.Error.WriteLine("line " + lineNumber + ": " + error);
                continue;
            }
            output.WriteLine(Describe());
            output.Flush();
        }

        Host.ReleaseAll();
        Host.Quit();
        log.Flush();
        return 0;
    }

    /// <summary>
    /// Runs one command: "keys frames" (KeyCode names joined with '+', or none), "touch x y [frames]"
    /// or "drag x1 y1 x2 y2 frames".
    /// Returns what is wrong with the line, or null.
    /// </summary>
    static string Run(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "touch" || words[0] == "drag")
        {
            bool drag = words[0] == "drag";
            float[] numbers = new float[words.Length - 1];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    numbers = null;
                    break;
                }
            }
            // The frames come last: five numbers for a drag, two or three for a touch.
            bool ok = numbers != null && (drag ? numbers.Length == 5 : numbers.Length == 2 || numbers.Length == 3);
            int steps = ok && numbers.Length % 2 == 1 ? (int)numbers[numbers.Length - 1] : 1;
            if (!ok || steps < 1 || (numbers.Length % 2 == 1 && steps != numbers[numbers.Length - 1]))
            {
                return drag ? "expected: drag <x1> <y1> <x2> <y2> <frames>" : "expected: touch <x> <y> [frames]";
            }
            Vector2 from = new Vector2(numbers[0], numbers[1]);
            Vector2 to = drag ? new Vector2(numbers[2], numbers[3]) : from;
            // The finger goes down at the first point; a drag then moves it to the second over the
            // frames, a touch holds it still; it lifts the frame after.
            Host.ReleaseAll();
            Finger(from, TouchPhase.Began);
            Host.Step(1);
            for (int i = 1; i <= (drag ? steps : steps - 1); i++)
            {
                Finger(drag ? Vector2.Lerp(from, to, i / (float)steps) : from, drag ? TouchPhase.Moved : TouchPhase.Stationary);
                Host.Step(1);
            }
            Finger(to, TouchPhase.Ended);
            Host.Step(1);
            Host.SetTouches();
            return null;
        }

        int frames;
        if (words.Length != 2 || !int.TryParse(words[1], out frames) || frames < 0)
        {
            return "expected: <keys> <frames>, e.g. D 60, D+Space 10, none 30, touch <x> <y> [frames] or drag <x1> <y1> <x2> <y2> <frames>";
        }
        KeyCode[] keys = new KeyCode[0];
        if (words[0] != "none")
        {
            string[] names = words[0].Split('+');
            keys = new KeyCode[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                if (!Enum.TryParse(names[i], true, out keys[i]) || int.TryParse(names[i], out _))
                {
                    return "unknown key '" + names[i] + "' (KeyCode names, e.g. A, D, W, Space, Tab, C, LeftArrow)";
                }
            }
        }
        Host.ReleaseAll();
        foreach (KeyCode key in keys)
        {
            Host.SetKey(key, true);
        }
        Host.Step(frames);
        return null;
    }

    /// <summary>
    /// Puts the finger there: on a handheld device a touch in that phase, on a desktop the mouse,
    /// its button held until the finger lifts.
    /// </summary>
    static void Finger(Vector2 position, TouchPhase phase)
    {
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.position = position;
            touch.phase = phase;
            touch.tapCount = 1;
            Host.SetTouches(touch);
        }
        else
        {
            Host.SetMouse(position);
            Host.SetMouseButton(0, phase != TouchPhase.Ended);
        }
    }

    /// <summary>
    /// One line: frame, level, controlled character, the listener's volume, each character, then the
    /// level's objects that are in this level and the menu's state.
    /// </summary>
    static string Describe()
    {
        StringBuilder text = new StringBuilder();
        PlatformerController controlled = PlatformerController.GetControlled();
        text.Append("frame ").Append(Time.frameCount);
        text.Append(" | level ").Append(Application.loadedLevelName);
        text.Append(" | controlled ").Append(controlled != null ? controlled.name : "-");
        text.Append(" | volume ").Append(Number(AudioListener.volume));
        Character(text, PlatformerController.GetFather());
        Character(text, PlatformerController.GetSon());
        Objects(text);
        Menu(text);
        return text.ToString();
    }

    static void Character(StringBuilder text, PlatformerController pc)
    {
        if (pc == null)
        {
            return;
        }
        Vector3 p = pc.transform.position;
        text.Append(" | ").Append(pc.name).Append(' ').Append(Number(p.x)).Append(',').Append(Number(p.y));
        text.Append(' ').Append(pc.GetState());
        if (pc.animationManager != null)
        {
            text.Append('/').Append(pc.animationManager.CurrentStateName);
        }
        if (pc.IsDead())
        {
            text.Append(" dead");
        }
        if (pc.isFollowing)
        {
            text.Append(" following");
        }
    }

    /// <summary>
    /// What the player sees of the level objects: where the block and the stone are, whether the
    /// wall still stands, which checkpoint each character comes back to, where the zombie is, how
    /// many ghosts there are, whether the rune was taken.
    /// </summary>
    static void Objects(StringBuilder text)
    {
        GameObject stone = GameObject.Find("Rising stone");
        if (stone != null)
        {
            text.Append(" | stone y ").Append(Number(stone.transform.position.y));
        }
        GameObject block = GameObject.Find("Pushable block");
        if (block != null)
        {
            text.Append(" | block x ").Append(Number(block.transform.position.x));
        }
        GameObject wall = GameObject.Find("Destroyable wall");
        if (wall != null)
        {
            Destroyable destroyable = wall.GetComponent<Destroyable>();
            text.Append(" | wall ").Append(destroyable.life > 0 ? "life " + destroyable.life : "broken");
        }
        foreach (string name in new[] { "Father", "Son" })
        {
            GameObject spawn = GameObject.Find(name + "Spawn");
            if (spawn != null && spawn.transform.Find("Checkpoint1") != null)
            {
                string reached = OneGamePrefab.Get<string>(Application.loadedLevelName + "_" + name.ToLower(), string.Empty);
                text.Append(" | ").Append(name.ToLower()).Append(" checkpoint ").Append(reached.Length > 0 ? reached : "-");
            }
        }
        GameObject zombie = GameObject.Find("Zombie");
        if (zombie != null)
        {
            text.Append(" | zombie ").Append(Number(zombie.transform.position.x)).Append(',').Append(Number(zombie.transform.position.y))
                .Append(' ').Append(zombie.GetComponent<Zombie>().GetState());
        }
        Ghost[] ghosts = (Ghost[])UnityEngine.Object.FindObjectsOfType(typeof(Ghost));
        if (ghosts.Length > 0)
        {
            text.Append(" | ghosts ").Append(ghosts.Length);
        }
        GameObject rune = GameObject.Find("Rune");
        CollectibleItemManager items = CollectibleItemManager.sharedManager();
        if (items != null && (rune != null || Application.loadedLevelName == DemoLevel.FirstLevel))
        {
            text.Append(" | rune ").Append(items.isItemCollected(CollectibleItems.Rune1) ? "taken" : "-");
        }
    }

    /// <summary>
    /// Whether the game is paused, and the levels the level selector lists while it is open.
    /// </summary>
    static void Menu(StringBuilder text)
    {
        if (HUDManager.Singleton != null && HUDManager.Paused)
        {
            text.Append(" | paused");
        }
        UILevelSelector selector = UnityEngine.Object.FindObjectOfType<UILevelSelector>();
        if (selector != null && selector.gameObject.activeInHierarchy)
        {
            text.Append(" | level select:");
            foreach (LevelSelectorItem item in selector.grid.GetComponentsInChildren<LevelSelectorItem>())
            {
                text.Append(' ').Append(item.lbTitle.text);
            }
        }
    }

    static string Number(float value)
    {
        // Rounded first, so a value just below zero prints as 0.00 rather than -0.00.
        return ((decimal)Math.Round(value, 2)).ToString("0.00", CultureInfo.InvariantCulture);
    }
}
