/*
 * Runs the program from the command line: it registers the scenes, loads one and plays a text
 * script against it. Runner reads the script one line at a time. It turns wait, hold, release,
 * tap, axis, type and touch into frame steps and input state, and show into a text dump of the
 * scene. Log lines and dumps go to the same writer, and every log line is prefixed with the
 * current frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// dotnet run --project example -- [--scene NAME] SCRIPT
    /// </summary>
    public static int Main(string[] args)
    {
        // With no --scene option, the Title scene is loaded.
        string scene = "Title";
        if (args.Length == 3 && args[0] == "--scene")
        {
            scene = args[1];
        }
        else if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: example [--scene NAME] SCRIPT");
            return 2;
        }
        // Scenes must be registered before any scene can be loaded by name.
        Scenes.Register();
        Host.LoadScene(scene);
        // The script path is always the last argument, whether one or three arguments are given.
        Runner.Run(File.ReadLines(args[args.Length - 1]), Console.Out);
        return 0;
    }
}

/// <summary>
/// Runs an input script against the loaded scene and gives the screen dump.
/// </summary>
public static class Runner
{
    public static void Run(IEnumerable<string> lines, TextWriter output)
    {
        Host.Log = message => output.WriteLine("[" + Host.Frame + "] " + message);
        // number counts every raw line, blank or comment-only ones too, so error messages give the
        // line's position in the file.
        int number = 0;
        string released = null;
        foreach (string raw in lines)
        {
            number++;
            // Anything after a '#' is a comment.
            string line = raw.Split('#')[0].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // Quit is checked only before non-blank lines, so trailing comments never halt the run
            // early.
            if (Host.Quit)
            {
                break;
            }
            // Only the first space separates the command, so "type A B" passes "A B" whole.
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    Host.Step(int.Parse(arg));
                    // Once frames have passed, the previous tap's release has been seen, so no
                    // extra frame is needed.
                    released = null;
                    break;
                case "hold":
                case "release":
                case "tap":
                    // A release needs a frame to be seen before the same name is pressed again.
                    if (words[0] != "release" && arg == released)
                    {
                        // For example, "tap Space" followed by "tap Space" steps one extra frame
                        // so the second press counts as a new press.
                        Host.Step();
                    }
                    Press(arg, words[0] != "release");
                    if (words[0] == "tap")
                    {
                        // A tap holds the input for exactly one frame, then releases it without
                        // stepping.
                        Host.Step();
                        Press(arg, false);
                        released = arg;
                    }
                    break;
                case "axis":
                    string[] axis = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // The axis line has a name and a value, such as "axis Horizontal -1". The
                    // value is parsed with the invariant culture, so the decimal point is always
                    // '.'.
                    Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    break;
                case "type":
                    Input.SetInputString(arg);
                    break;
                case "touch":
                    Input.SetTouchCount(int.Parse(arg));
                    break;
                case "show":
                    output.Write(Dump());
                    break;
                default:
                    throw new FormatException("line " + number + ": unknown command " + words[0]);
            }
        }
    }

    /// <summary>
    /// A key when name is a KeyCode name, else a button.
    /// </summary>
    static void Press(string name, bool held)
    {
        // Enum.TryParse also accepts numeric strings, and IsDefined alone would still let numbers
        // through, so a name starting with a digit always goes to the button path. For example,
        // "Space" is a key and "Fire1" is a button.
        if (!char.IsDigit(name[0]) && Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key))
        {
            Input.SetKey(key, held);
        }
        else
        {
            Input.SetButton(name, held);
        }
    }

    /// <summary>
    /// The visible texts (empty ones left out), the ship, enemies and bosses with their HP (the
    /// ship's lives), and the counts of active bullets and coins.
    /// </summary>
    public static string Dump()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("--- frame " + Host.Frame + " ---");
        // A text is listed only if it is enabled, not empty, and under no disabled Canvas.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && text.text.Length > 0 && !Hidden(text.transform))
            {
                sb.AppendLine("text " + text.name + ": " + text.text);
            }
        }
        int bullets = 0;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Player player = t.GetComponent<Player>();
            Ennemy ennemy = t.GetComponent<Ennemy>();
            Boss boss = t.GetComponent<Boss>();
            // The position is written with two decimals in the invariant culture, such as " (0.00,
            // -5.00)".
            string where = string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2})", t.position.x, t.position.y);
            // Each object is listed at most once, in this order: player first, then Ennemy, then
            // boss. So a boss part that has an Ennemy, such as the DonkeyKong ape or a snake part,
            // shows as an enemy.
            if (player != null)
            {
                sb.AppendLine("ship " + t.name + where + " lives " + player.DeathManager.m_LifeLeft);
            }
            else if (ennemy != null)
            {
                sb.AppendLine("enemy " + t.name + where + " HP " + ennemy.m_CurrentHP);
            }
            else if (boss != null || t.GetComponent<TetrisArray>() != null)
            {
                sb.AppendLine("boss " + t.name + where + (boss != null && boss.m_BossEnnemy != null ? " HP " + boss.m_BossEnnemy.m_CurrentHP : ""));
            }
            else if (t.GetComponent<Bullet>() != null)
            {
                // Only objects that are none of the above are counted as bullets.
                bullets++;
            }
        }
        sb.AppendLine("bullets " + bullets + ", coins " + UnityEngine.Object.FindObjectsOfType<Coin>().Length);
        return sb.ToString();
    }

    static bool Hidden(Transform t)
    {
        // Every ancestor is checked up to the root, so one disabled Canvas hides every text below
        // it.
        for (; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return true;
            }
        }
        return false;
    }
}
