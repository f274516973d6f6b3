#region Using Statements
using System;
using Microsoft.Xna.Framework.Net;
#endregion

namespace Pongout.Screens
{
    /// <summary>
    /// Lists the sessions a search found, by host gamertag, and joins the one chosen. The screen
    /// owns the collection and disposes of it when it is removed.
    /// </summary>
    class JoinSessionScreen : MenuScreen
    {
        #region Fields

        AvailableNetworkSessionCollection availableSessions;

        #endregion

        #region Initialization

        /// <summary>
        /// One entry per session, in the order found, then Back.
        /// </summary>
        public JoinSessionScreen(AvailableNetworkSessionCollection availableSessions)
            : base("Join Session")
        {
            this.availableSessions = availableSessions;

            foreach (AvailableNetworkSession availableSession in availableSessions)
            {
                MenuEntry sessionMenuEntry = new MenuEntry(availableSession.HostGamertag);
                sessionMenuEntry.Selected += SessionMenuEntrySelected;
                MenuEntries.Add(sessionMenuEntry);
            }

            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        public override void UnloadContent()
        {
            availableSessions.Dispose();
        }

        #endregion

        #region Handle Selects

        /// <summary>
        /// Joins the session at the entry's place in the list and goes to the lobby; a failure
        /// shows a network error screen.
        /// </summary>
        void SessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.Join(availableSessions[MenuEntries.IndexOf((MenuEntry)sender)]);

                NetworkSessionComponent.Create(ScreenManager, networkSession);

                ScreenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        #endregion
    }
}
