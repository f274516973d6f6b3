#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Pongout.Networking;
using Pongout.StateManager;
#endregion

namespace Pongout.Screens
{
    /// <summary>
    /// Game component that keeps a network session running: it updates the session every frame.
    /// Leaving the session, the session ending or a gamer leaving it disposes of the session and
    /// goes back to the main menu; the last two say why in a message box.
    /// </summary>
    class NetworkSessionComponent : GameComponent
    {
        #region Fields

        ScreenManager screenManager;
        NetworkSession networkSession;

        #endregion

        #region Initialization

        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += SessionEnded;
        }

        /// <summary>
        /// Adds a component for the session to the game.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            screenManager.Game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));
        }

        /// <summary>
        /// The gamers this console puts into a session: the profile of the player who chose,
        /// then the console's other signed-in profiles, up to NetworkManager.MaxLocalGamers.
        /// </summary>
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            SignedInGamer primaryGamer = Gamer.SignedInGamers[playerIndex];
            List<SignedInGamer> gamers = new List<SignedInGamer> { primaryGamer };

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer != primaryGamer && gamers.Count < NetworkManager.Instance.MaxLocalGamers)
                    gamers.Add(gamer);
            }
            return gamers;
        }

        #endregion

        #region Update

        /// <summary>
        /// A session left earlier in this frame is no longer updated.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!networkSession.IsDisposed)
                networkSession.Update();
        }

        #endregion

        #region Leaving

        /// <summary>
        /// Leaves the session of the game's component and goes back to the main menu for that
        /// player. When another local gamer has already left it this frame, there is nothing left
        /// to leave.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent component = screenManager.Game.Components.OfType<NetworkSessionComponent>().FirstOrDefault();
            if (component != null)
                component.Leave(playerIndex, null);
        }

        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            Leave(null, new MessageBoxScreen(e.Gamer.Gamertag + " has left the session.", false));
        }

        void SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            Leave(null, new MessageBoxScreen("The session has ended.", false));
        }

        /// <summary>
        /// Removes the component, disposes of the session and loads the main menu, with the
        /// message box (if any) on top.
        /// </summary>
        void Leave(PlayerIndex? playerIndex, MessageBoxScreen messageBox)
        {
            Game.Components.Remove(this);
            networkSession.GamerLeft -= GamerLeft;
            networkSession.SessionEnded -= SessionEnded;
            networkSession.Dispose();

            LoadingScreen.Load(screenManager, false, playerIndex, new BackgroundScreen(), new MainMenuScreen(), messageBox);
        }

        #endregion
    }
}
