// Stand-in for the Rewired input plugin: four players, ids 0 to 3, each reading its own gamepad,
// whose buttons and axes the host sets between frames.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        /// <summary>Host: four fresh pads, nothing held.</summary>
        public static void Reset() => players = new PlayerHelper();
    }

    public class PlayerHelper
    {
        public IList<Player> Players { get; } = Enumerable.Range(0, 4).Select(i => new Player(i)).ToList();
        public Player GetPlayer(int playerId) => Players[playerId];
    }

    /// <summary>
    /// Down and up hold only in the frame in which the button changed: a change the host makes
    /// between frames belongs to the next frame.
    /// </summary>
    public class Player
    {
        readonly Dictionary<string, bool> held = new Dictionary<string, bool>();
        readonly Dictionary<string, int> changedIn = new Dictionary<string, int>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public int id { get; }
        public Player(int id) { this.id = id; }

        /// <summary>Host: holds a button down or lets it go.</summary>
        public void SetButton(string name, bool down)
        {
            if (GetButton(name) == down) return;
            held[name] = down;
            changedIn[name] = Time.frameCount + 1;
        }

        /// <summary>Host: puts a stick axis (Horizontal, Vertical) where it stays until changed.</summary>
        public void SetAxis(string name, float value) => axes[name] = value;

        public float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public bool GetButton(string name) => held.TryGetValue(name, out bool down) && down;
        bool ChangedNow(string name) => changedIn.TryGetValue(name, out int f) && f == Time.frameCount;
        public bool GetButtonDown(string name) => GetButton(name) && ChangedNow(name);
        public bool GetButtonUp(string name) => !GetButton(name) && ChangedNow(name);
        public bool GetAnyButtonDown() => held.Keys.Any(GetButtonDown);
    }
}
