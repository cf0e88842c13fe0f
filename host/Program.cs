/*
 * The start: does the engine's part of running the game. It registers the scenes, loads the first
 * one, then reads one command a line from stdin and runs frames of 0.02 s.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Each engine step moves time on by this fixed 0.02 s, so "wait 1" runs 50 steps.
    /// </summary>
    const float Frame = 0.02f;

    static int Main(string[] args)
    {
        string scene = "Main", prefs = "PlayerPrefs.json";
        int seed = 0;
        // Arguments are read in pairs. A last flag with no value after it is skipped, because i +
        // 1 must still fall inside the array. int.Parse throws when the seed is not a whole
        // number.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--scene": scene = args[i + 1]; break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                case "--prefs": prefs = args[i + 1]; break;
                // Any other flag ends the run with exit code 2 before anything is registered or
                // loaded.
                default: Console.Error.WriteLine("usage: Host [--scene NAME] [--seed N] [--prefs FILE]"); return 2;
            }
        }
        // The seed is set before the scene loads, so two runs with the same seed draw the same
        // random sequence from the start.
        UnityEngine.Random.InitState(seed);
        Engine.PrefsPath = Path.GetFullPath(prefs);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // One step straight after loading means the scene has run a frame before the first command
        // is read.
        Engine.Step(Frame);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are dropped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            // Only the first space splits the line. For example, "gui Play Again" gives the
            // command "gui" and the argument "Play Again".
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "key":
                    KeyCode key;
                    // The name is matched without regard to case, so "key space" finds
                    // KeyCode.Space. An unknown name prints a message and runs no frame.
                    if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("unknown key " + arg); continue; }
                    Engine.PressKey(key);
                    Engine.Step(Frame);
                    break;
                case "click": case "down": case "up":
                    Engine.Pointer(command, arg);
                    Engine.Step(Frame);
                    break;
                case "gui":
                    Engine.PressGui(arg);
                    Engine.Step(Frame);
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine("wait SECONDS"); continue; }
                    // The time is turned into whole frames, so "wait 1" runs 50 steps. Zero or a
                    // negative time runs none.
                    for (int n = Mathf.RoundToInt(seconds / Frame); n > 0; n--) Engine.Step(Frame);
                    break;
                // pause, resume and screen run no frame of their own.
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "screen": ScreenPrinter.Print(); break;
                // quit returns at once. When input ends, the loop is left and the run quits the
                // same way.
                case "quit": Engine.Quit(); return 0;
                default: Console.WriteLine("commands: key K, click NAME, down NAME, up NAME, gui LABEL, wait SECONDS, pause, resume, screen, quit"); break;
            }
        }
        Engine.Quit();
        return 0;
    }
}
