using System;
using UnityEngine;

/// <summary>
/// The start: boots the game, then reads what to press from standard input, one command a line:
/// a KeyCode name presses that key for one frame, "hold KEY N" holds it for N frames ("hold KEY KEY
/// ... N" holds several together, as the title's cheats need), "wait N" runs N frames; blank lines
/// and lines starting with # are skipped. End of input runs a short grace period, quits the game
/// and exits.
/// </summary>
public static class Program
{
    /// <summary>Frames run after the last command before quitting (one second).</summary>
    private const int m_graceFrames = 60;

    public static int Main(string[] args)
    {
        GameHost.Boot();

        string line;
        while (!Engine.quitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Engine.Print("> " + line);

            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var command = words[0].ToLowerInvariant();
            if (command == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames))
                GameHost.Wait(frames);
            else if (command == "hold" && words.Length >= 3 && int.TryParse(words[words.Length - 1], out frames) &&
                     Array.TrueForAll(words[1..^1], w => TryKey(w, out _)))
                GameHost.Hold(Array.ConvertAll(words[1..^1], w => Enum.Parse<KeyCode>(w, true)), frames);
            else if (words.Length == 1 && TryKey(words[0], out var key))
                GameHost.Press(key);
            else
                Console.Error.WriteLine("unknown command: " + line);
        }

        if (!Engine.quitRequested)
        {
            GameHost.Wait(m_graceFrames);
            if (!Engine.quitRequested)
                Application.Quit();
        }
        return 0;
    }

    private static bool TryKey(string name, out KeyCode key)
    {
        return Enum.TryParse(name, true, out key) && !int.TryParse(name, out _);
    }
}
