/*
 * Runs the game from the command line: parses arguments, points EngineHost at the repository's
 * StreamingAssets and at a data folder, builds the first scene, runs one frame, then reads one
 * command per line from standard input. Commands that advance time go through Frames, which prints
 * the UI texts that changed after every frame, and each scene load is echoed as a "[scene]" line.
 * A command with bad arguments is reported on a "?" line and the loop goes on. Reading stops on
 * "quit", at end of input, or when the game requests quit.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: sets the paths, creates the first scene's objects and runs frames at 60 a game second,
/// reading typed commands from standard input (see the README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Defaults: no cabinet mode, English, and a .game-data folder in the user's home
        // directory.
        bool arcadeMachine = false;
        string language = "english";
        string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--arcade-machine")
                arcadeMachine = true;
            else if (args[i] == "--data" && i + 1 < args.Length)
                dataDir = args[++i];
            else if (args[i] == "--language" && i + 1 < args.Length)
                language = args[++i];
            else if (args[i] == "+connect_lobby" && i + 1 < args.Length)
                i++; // Steam's invite launch: the game's CommandLineChecker reads it from the command line
            else
            {
                Console.Error.WriteLine("usage: player [--arcade-machine] [--data DIR] [--language NAME] [+connect_lobby LOBBY_ID]");
                // Exit code 2 for a bad command line; Main returns 0 once the command loop ends.
                return 2;
            }
        }

        EngineHost.Reset();
        EngineHost.SetPaths(Path.Combine(RepoRoot(), "Assets", "StreamingAssets"), dataDir);
        Steamworks.SteamApps.SetLanguage(language);
        EngineHost.echo = Console.Out;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name);
        FirstScene.Build(arcadeMachine);
        // One frame runs before any input is read, so the new scene gets going and its starting UI
        // texts are printed.
        Frames(1);

        string line;
        // quitRequested is checked before each read, so a quit raised by the game during the last
        // command ends the loop without waiting for input.
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim()))
                break;
        }
        return 0;
    }

    static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the executable's folder to the first folder holding Game.sln;
        // GetDirectoryName returns null past the filesystem root, which ends the loop and falls
        // back to the working directory.
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir ?? Directory.GetCurrentDirectory();
    }

    /// <summary>Runs one typed command; false to stop.</summary>
    static bool Run(string line)
    {
        // Runs of spaces collapse, so a blank or all-space line is ignored.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Seconds to frames, rounded up: at 60 frames a second, 0.5 gives 30; the 1e-4
                    // keeps a product that float error puts a hair above a whole number from
                    // adding an extra frame.
                    Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) * EngineHost.FramesPerSecond - 1e-4));
                    break;
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "press":
                    EngineHost.SetKey(Key(words[1]), true);
                    Frames(1);
                    break;
                case "release":
                    EngineHost.SetKey(Key(words[1]), false);
                    Frames(1);
                    break;
                // The key is down for exactly one frame, then a second frame runs with it up.
                case "tap":
                    EngineHost.SetKey(Key(words[1]), true);
                    Frames(1);
                    EngineHost.SetKey(Key(words[1]), false);
                    Frames(1);
                    break;
                case "mouse":
                    // Moves the pointer without running a frame; the next click or frames command
                    // sees the new position.
                    EngineHost.SetMousePosition(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (words.Length > 1)
                    {
                        // A person's click on the UI object of this name or path.
                        if (!UIScreen.Click(line.Substring(line.IndexOf(' ') + 1).Trim()))
                            Console.WriteLine("? nothing to click: " + words[1]);
                        Frames(1);
                        break;
                    }
                    // With no argument this is a bare left-button tap: down for one frame, up the
                    // next.
                    EngineHost.SetKey(KeyCode.Mouse0, true);
                    Frames(1);
                    EngineHost.SetKey(KeyCode.Mouse0, false);
                    Frames(1);
                    break;
                case "submit":
                    if (!UIScreen.Submit())
                        Console.WriteLine("? nothing selected");
                    Frames(1);
                    break;
                case "pad":
                    // The fourth word is optional; the value defaults to 1.
                    if (!InControl.VirtualPad.HostCommand(int.Parse(words[1]), words[2], words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 1f))
                        Console.WriteLine("? unknown pad control: " + words[2]);
                    Frames(1);
                    break;
                case "panel":
                    // checked makes a value outside 0 to 255 throw OverflowException, caught
                    // below, instead of wrapping; the value may be decimal or 0x hex.
                    UnityUSB.UnityUSBPanel.Set(int.Parse(words[1]), checked((byte)ParseNumber(words[2])));
                    Frames(1);
                    break;
                default:
                    Console.WriteLine("? unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
        {
            // Bad numbers raise FormatException, a missing word IndexOutOfRangeException, an
            // unknown key name ArgumentException, and an out-of-range panel value
            // OverflowException; any other exception is not caught here.
            Console.WriteLine("? " + e.Message);
        }
        return true;
    }

    /// <summary>Decimal, or hexadecimal with 0x.</summary>
    static int ParseNumber(string text)
    {
        // The 0x prefix matches in either case: "0x1F" and "31" both give 31.
        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            return int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return int.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs frames, printing after each one the UI texts that changed in it.</summary>
    static void Frames(int count)
    {
        // Stops early once the game requests quit, so a long wait ends at the frame that asked to
        // quit.
        for (int i = 0; i < count && !EngineHost.quitRequested; i++)
        {
            EngineHost.RunFrame();
            PrintChangedTexts();
        }
    }

    /// <summary>Each UI text whose content changed since the last look.</summary>
    static void PrintChangedTexts()
    {
        foreach (string text in UIScreen.TakeChangedTexts())
            Console.WriteLine("[ui] " + text);
    }

    static KeyCode Key(string name)
    {
        // The KeyCode name is matched ignoring case, so "space" gives KeyCode.Space; an unknown
        // name throws ArgumentException, which Run reports.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }
}
