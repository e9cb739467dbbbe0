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
        // The player reports the machine's network, as the engine's player does.
        Host.SetInternetReachability(System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
        DemoLevel.Register();
        Application.LoadLevel(DemoLevel.FirstLevel);

        string line;
        int number = 0;
        while ((line = Console.In.ReadLine()) != null)
        {
            number++;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string error = Run(line);
            if (error != null)
            {
                Console.Error.WriteLine("line " + number + ": " + error);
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
    /// Runs one command: "keys frames" (KeyCode names joined with '+', or none) or "touch x y".
    /// Returns what is wrong with the line, or null.
    /// </summary>
    static string Run(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "touch")
        {
            float x, y;
            if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return "expected: touch <x> <y>";
            }
            Host.ReleaseAll();
            Touch(new Vector2(x, y), TouchPhase.Began);
            Host.Step(1);
            Touch(new Vector2(x, y), TouchPhase.Ended);
            Host.Step(1);
            Host.SetTouches();
            return null;
        }

        int frames;
        if (words.Length != 2 || !int.TryParse(words[1], out frames) || frames < 0)
        {
            return "expected: <keys> <frames>, e.g. D 60, D+Space 10, none 30, or touch <x> <y>";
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

    static void Touch(Vector2 position, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.fingerId = 0;
        touch.position = position;
        touch.phase = phase;
        touch.tapCount = 1;
        Host.SetTouches(touch);
    }

    /// <summary>
    /// One line: frame, level, controlled character, the listener's volume, each character, then the level's objects that
    /// are in this level.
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

    static string Number(float value)
    {
        // Rounded first, so a value just below zero prints as 0.00 rather than -0.00.
        return ((decimal)Math.Round(value, 2)).ToString("0.00", CultureInfo.InvariantCulture);
    }
}
