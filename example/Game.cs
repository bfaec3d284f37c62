// The host's part: starts the game as Unity's player would, and plays controller input from a
// script (wait, press, release, tap, axis, show), printing the screen on show.
using System;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// The only button names that press, release and tap accept; any other name makes Execute
    /// return false, and the line is reported.
    /// </summary>
    static readonly string[] Buttons = { "A", "B", "X", "Y" };

    public static void Start()
    {
        // The order matters. Host.Reset clears earlier objects, assets and scenes before the new
        // assets are registered. The scene loads last, once the "Main" builder and the prefab
        // paths it loads exist.
        Host.Reset();
        ReInput.Reset();
        Host.MakeAssets(GameAssets.Build);
        Host.AddScene("Main", MainScene.Build);
        Host.LoadScene("Main");
    }

    public static void Wait(float seconds)
    {
        // Rounds the seconds to whole frames of Time.deltaTime: with 0.02 s frames, 0.5 runs 25
        // frames, and 0.005 rounds to 0 and runs none.
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Host.Frame();
    }

    public static void Press(int player, string button) => ReInput.players.GetPlayer(player).SetButton(button, true);
    public static void Release(int player, string button) => ReInput.players.GetPlayer(player).SetButton(button, false);
    public static void Axis(int player, string axis, float value) => ReInput.players.GetPlayer(player).SetAxis(axis, value);

    public static void Tap(int player, string button)
    {
        // A tap holds the button for one frame and lets it go in the next, so it uses two frames
        // of game time.
        Press(player, button);
        Host.Frame();
        Release(player, button);
        Host.Frame();
    }

    public static void Run(TextReader script, TextWriter output)
    {
        int number = 0;
        for (string line = script.ReadLine(); line != null; line = script.ReadLine())
        {
            number++;
            // Text from the first '#' on is dropped. A null separator array splits on any
            // whitespace, and empty entries are removed, so a blank line gives no words.
            string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // Line numbers count from 1 and include skipped lines; a bad line is reported and the
            // script goes on.
            if (!Execute(w, output)) output.WriteLine($"line {number}: cannot read \"{line.Trim()}\"");
        }
    }

    static bool Execute(string[] w, TextWriter output)
    {
        // The invariant culture makes "0.5" parse the same way under any machine locale.
        CultureInfo inv = CultureInfo.InvariantCulture;
        switch (w[0])
        {
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, inv, out float seconds) && seconds >= 0f:
                Wait(seconds);
                return true;
            case "show" when w.Length <= 2:
                // The header repeats the command and gives the game time to two decimals, e.g.
                // "--- show Train at 1.00 s".
                output.WriteLine(string.Format(inv, "--- {0} at {1:0.00} s", string.Join(" ", w), Time.time));
                foreach (string drawn in Host.Draw(w.Length == 2 ? w[1] : null)) output.WriteLine(drawn);
                return true;
        }
        // Every other command needs at least three words and a player id from 0 to 3 as the second
        // word, so "press 4 A" fails here.
        if (w.Length < 3 || !int.TryParse(w[1], out int player) || player < 0 || player > 3) return false;
        switch (w[0])
        {
            case "press" when w.Length == 3 && Array.IndexOf(Buttons, w[2]) >= 0: Press(player, w[2]); return true;
            case "release" when w.Length == 3 && Array.IndexOf(Buttons, w[2]) >= 0: Release(player, w[2]); return true;
            case "tap" when w.Length == 3 && Array.IndexOf(Buttons, w[2]) >= 0: Tap(player, w[2]); return true;
            // Axes other than Horizontal and Vertical, and values outside -1 to 1, are rejected.
            case "axis" when w.Length == 4 && (w[2] == "Horizontal" || w[2] == "Vertical")
                    && float.TryParse(w[3], NumberStyles.Float, inv, out float value) && value >= -1f && value <= 1f:
                Axis(player, w[2], value);
                return true;
        }
        return false;
    }
}
