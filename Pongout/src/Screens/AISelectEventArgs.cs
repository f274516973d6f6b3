/*
 * Carries one AI choice as read-only event data, together with the controller index and seat
 * number it belongs to.
 */
using Microsoft.Xna.Framework;
using PongoutData;

namespace Pongout.Screens
{
    internal class AISelectEventArgs : System.EventArgs
    {
        PlayerIndex playerIndex;
        Player_Choice aiChoice;
        int playerSpot;
        /// <summary>
        /// The spot argument is exposed as PlayerSpot.
        /// </summary>
        public AISelectEventArgs(PlayerIndex playerIndex, Player_Choice aiChoice, int spot)
        {
            this.aiChoice = aiChoice;
            this.playerIndex = playerIndex;
            this.playerSpot = spot;
        }

        public PlayerIndex PlayerIndex { get { return playerIndex; } }
        public Player_Choice AIChoice { get { return aiChoice; } }
        public int PlayerSpot { get { return playerSpot; } }
    }
}
