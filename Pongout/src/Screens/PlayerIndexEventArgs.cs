using System;
using Microsoft.Xna.Framework;

namespace Pongout.Screens
{
    // Custom EventArgs for the InputAction event.
    // It includes the player who triggered the event.
    public class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor and exposed read-only.
        /// </summary>
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get { return playerIndex; } }
    }

}
