// Stand-in for the Rewired input package: player 0's actions read the key map of the
// UnityEngine.Input stand-in (Input.keyMap), the same one the Input Manager's axes use.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static partial class ReInput
    {
        static readonly PlayerList playerList = new PlayerList();

        public static bool isReady { get { return true; } }

        public static PlayerList players { get { return playerList; } }
    }

    /// <summary>What ReInput.players returns.</summary>
    public partial class PlayerList
    {
        readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

        public Player GetPlayer(int id)
        {
            Player p;
            if (!byId.TryGetValue(id, out p))
            {
                p = new Player(id);
                byId[id] = p;
            }
            return p;
        }
    }

    /// <summary>Only player 0 has the keyboard; other players read no input.</summary>
    public partial class Player
    {
        public readonly int id;

        public Player(int id) { this.id = id; }

        /// <summary>-1, 0 or +1 for an axis action; 1 or 0 for a button action.</summary>
        public float GetAxis(string action) { return id == 0 ? Input.GetAxis(action) : 0f; }
        public bool GetButton(string action) { return id == 0 && Input.GetButton(action); }
        public bool GetButtonDown(string action) { return id == 0 && Input.GetButtonDown(action); }
    }
}

namespace Rewired.Demos
{
    // Lets `using Rewired.Demos;` compile; the scripts use nothing from it.
    internal static class DemosPlaceholder { }
}
