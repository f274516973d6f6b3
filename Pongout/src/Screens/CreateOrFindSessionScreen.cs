#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Pongout.Networking;
using Pongout.StateManager;
#endregion

namespace  Pongout.Screens
{
    /// <summary>
    /// Menu screen provides options to create or find a network session.
    /// </summary>
    internal class CreateOrFindSessionScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Kept as a field because the find handlers need it after construction; it always matches
        /// the value pushed into NetworkManager.
        /// </summary>
        NetworkSessionType sessionType;
        #endregion

        /// <summary>
        /// Constructs the same menu UI used for both System Link and LIVE games.
        /// </summary>
        public CreateOrFindSessionScreen(NetworkSessionType sessionType) :
            base(GetMenuTitle(sessionType))
        {
            // Store the session type so we can use it later.
            NetworkManager.Instance.SessionType = sessionType;
            // Any screen reached from here is treated as a networked game, whichever entry the
            // player picks.
            Pongout.Instance.GameSettings.NetworkedGame = true;

            this.sessionType = sessionType;

            // Create our menu entries.
            MenuEntry createSessionMenuEntry = new MenuEntry("Create Session");
            MenuEntry findSessionMenuEntry = new MenuEntry("Find Session");
            MenuEntry backMenuEntry = new MenuEntry("Back");
            MenuEntry quickMatchEntry = new MenuEntry("QuickMatch");

            // Hook up menu event handlers.
            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findSessionMenuEntry.Selected += FindSessionsMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;
            quickMatchEntry.Selected += QuickMatchSelectected;

            // Add entries to the menu.
            MenuEntries.Add(quickMatchEntry);
            // QuickMatch is added first so it is the first entry in the menu; the order of these
            // calls is the on-screen order.
            MenuEntries.Add(createSessionMenuEntry);
            MenuEntries.Add(findSessionMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Event handler for when the QuickMatch menu entry is selected.
        /// Starts searching for available sessions.
        /// </summary>
        private void QuickMatchSelectected(object sender, PlayerIndexEventArgs e)
        {
            // Create the appropriate type of network session.
            NetworkManager nm = NetworkManager.Instance;

            try
            {
                // ControllingPlayer.Value throws if no controlling player is set; the catch below
                // shows that, or any find failure, on an error screen.
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                // Start the asynchronous operation.
                IAsyncResult asyncResult = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                // Create the busy screen.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                busyScreen.OperationCompleted += QuickMatchFound;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exc)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exc), ControllingPlayer);
            }
        }

        private void QuickMatchFound(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // EndFind rethrows any error raised during the asynchronous search, which lands in
                // the catch below as an error screen.
                AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(e.AsyncResult);

                // default settings
                NetworkManager.Instance.SetDefaultQuickMatchSettings();

                // if no sessions: set up a new 1v1
                if (availableSessions.Count == 0)
                {
                    // Nothing else takes an empty result, so it is disposed here.
                    availableSessions.Dispose();

                    // These settings live only in this local and are not stored anywhere.
                    Util.GameSettings gameSettings = new Util.GameSettings();
                    gameSettings.NumberOfPlayers = 2;
                    gameSettings.NetworkedGame = true;
                    gameSettings.PlayerMode = PongoutData.Game_Mode.TwoPlayer;

                }
                // if there is any, create the join screen for them
                else
                {
                    JoinSessionScreen joinSessionScreen = new JoinSessionScreen(availableSessions);

                    ScreenManager.AddScreen(joinSessionScreen, ControllingPlayer);
                }


            }
            catch (Exception exc)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exc), ControllingPlayer);
            }
        }
        /// <summary>
        /// Helper converts the specified NetworkSessionType value into a nicely formatted
        /// string that can be displayed as the title of the CreateOrFindSessionScreen.
        /// </summary>
        static string GetMenuTitle(NetworkSessionType sessionType)
        {
            // Only PlayerMatch and SystemLink are accepted; any other type throws while the base
            // constructor is still being called, so the screen is never built.
            switch (sessionType)
            {
                case NetworkSessionType.PlayerMatch: return "LIVE";
                case NetworkSessionType.SystemLink: return "System Link";

                default: throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Event handler for when the Create Session menu entry is selected.
        /// </summary>
        void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Choosing two or four players comes before session creation;
            // NetworkedPlayerSelectScreen leads on to the game select screen.
            ScreenManager.AddScreen(new NetworkedPlayerSelectScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the operation completes successfully.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // Turn our IAsyncResult into an actual NetworkSession.
                NetworkSession networkSession;

                // EndCreate rethrows any failure from the asynchronous create, so the catch covers
                // both the create and the component setup.
                networkSession = NetworkSession.EndCreate(e.AsyncResult);

                // Create the NetworkSessionComponent.
                NetworkSessionComponent.Create(ScreenManager, networkSession);
               
                // Add the LobbyScreen.
                ScreenManager.AddScreen(new LobbyScreen(networkSession), null);

             }
            catch (Exception exc)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exc), ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the Find Sessions menu entry is selected.
        /// </summary>
        void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers;

                gamers = NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value);

                IAsyncResult asyncResult;
                asyncResult = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                // Push a busy screen.
                NetworkBusyScreen busyScreen;

                busyScreen = new NetworkBusyScreen(asyncResult);

                busyScreen.OperationCompleted += FindSessionsOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exc)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exc), ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the operation completes successfully.
        /// </summary>
        void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // Assigned on every path, either in the try or in the catch, so exactly one screen is
            // always pushed below.
            GameScreen nextScreen;

            try
            {
                // Turn our IAsyncResult into a list of available sessions.
                AvailableNetworkSessionCollection availableSessions;

                availableSessions = NetworkSession.EndFind(e.AsyncResult);

                // If we didn't actually find anything, show a
                // "no sessions found" message box.
                if (availableSessions.Count == 0)
                {
                    // An empty result is disposed here because nothing else takes it; a non-empty
                    // collection is handed to JoinSessionScreen instead.
                    availableSessions.Dispose();

                    nextScreen = new MessageBoxScreen("No sessions found", false);
                }
                // If we found some sessions, use the JoinSessionScreen
                // to let the user select between them.
                else
                {
                    nextScreen = new JoinSessionScreen(availableSessions);
                }
            }
            catch (Exception exc)
            {
                nextScreen = new NetworkErrorScreen(exc);
            }

            // Add the next screen.
            ScreenManager.AddScreen(nextScreen, ControllingPlayer);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Set again on every update while this screen is active.
            NetworkManager.Instance.IsNetworked = true;
        }
    }
}
