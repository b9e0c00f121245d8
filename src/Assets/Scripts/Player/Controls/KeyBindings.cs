/*
 * Holds the display names of the inputs bound to the action, interact, pickup and alarm commands;
 * any argument left out becomes the empty string.
 */
using System;

namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class KeyBindings
    {
        public KeyBindings(String action = "", String interact = "", String pickup = "", String alarm = "")
        {
            Action = action;
            Interact = interact;
            Pickup = pickup;
            Alarm = alarm;
        }

        public String Action { get; set; }
        public String Pickup { get; set; }
        public String Interact { get; set; }
        public String Alarm { get; set; }
    }
}
