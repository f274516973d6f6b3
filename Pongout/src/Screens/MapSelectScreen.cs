/*
 * Lets players build an ordered play list of maps before a match. Choosing a name in the map list
 * appends it to the play list, and choosing one in the play list removes it. The Play button is
 * enabled only while the play list has entries. Play resets the cumulative scores and loads the
 * chosen levels into the shared GameSettings. It then either starts local gameplay behind a
 * loading screen or creates a network session, shows a busy screen until that finishes, and opens
 * the lobby. HandleInput passes input to the active panel or moves the selection across the linked
 * components.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Pongout.StateManager;
using Pongout.World;
using Pongout.Networking;
#endregion

namespace Pongout.Screens
{
    class MapSelectScreen : GoodMenuScreen
    {

        private ScrollPanel mapScroll;
        private ScrollPanel playList;
        private BackGroundButton playBtn;
        //Trial Lists
        private List<string> LifeMode2P;
        private List<string> LifeMode4P;
        private List<string> PointMode2P;
        private List<string> PointMode4P;
        /// <summary>
        /// Each trial list gets one map of its own plus one map shared by all four lists.
        /// </summary>
        public MapSelectScreen()
        {
            LifeMode2P = new List<string>();
            LifeMode4P = new List<string>();
            PointMode2P = new List<string>();
            PointMode4P = new List<string>();

            LifeMode2P.Add("X-Out");
            LifeMode4P.Add("Outpost");
            PointMode2P.Add("Hourglass");
            PointMode4P.Add("4 Cross");

            LifeMode2P.Add("Arrows");
            LifeMode4P.Add("Arrows");
            PointMode2P.Add("Arrows");
            PointMode4P.Add("Arrows");
        }
        public override void LoadContent()
        {
            base.LoadContent();

            SpriteFont backFont = screenContent.Load<SpriteFont>(@"GUI\mainMenuFont");
            SpriteFont smallFont = screenContent.Load<SpriteFont>(@"GUI\smallFont");


            Texture2D header = screenContent.Load<Texture2D>(@"GUI\header");
            HeaderPanel head = new HeaderPanel(
                new Vector2(600, 95), backFont, "Game Setup", header);
            addComponenet(head);

            Texture2D panel = screenContent.Load<Texture2D>(@"GUI\Panels\mapSelect");
            Texture2D up = screenContent.Load<Texture2D>(@"GUI\uparrow");
            Texture2D down = screenContent.Load<Texture2D>(@"GUI\downarrow");

            // The map list is filled from LevelManager for the player mode and game mode currently
            // in GameSettings.
            mapScroll = new ScrollPanel(new Vector2(156, 240),
                smallFont, panel, up, down, "Map List");

            List<string> loads = null;

            loads = LevelManager.Instance.LevelNames(Pongout.Instance.GameSettings.PlayerMode, Pongout.Instance.GameSettings.GameMode);
            // In trial mode only names in the matching trial list are shown. A game mode other
            // than LifeBaddle or PointBaddle leaves the map list empty.
            if (Guide.IsTrialMode)
            {
                // Kept names stay in the order LevelManager returned them, not in the order of the
                // trial lists.
                List<string> temp = new List<string>();
                foreach (string s in loads)
                {
                    if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                    {
                        if (Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.TwoPlayer ||
                            Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.TwoPlayer)
                        {
                            if (LifeMode2P.Contains(s))
                                temp.Add(s);
                        }
                        if (Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.FourPlayer ||
                            Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.FourPlayer)
                        {
                            if (LifeMode4P.Contains(s))
                                temp.Add(s);
                        }
                    }
                    else if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.PointBaddle)
                    {
                        if (Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.TwoPlayer ||
                            Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.TwoPlayer)
                        {
                            if (PointMode2P.Contains(s))
                                temp.Add(s);
                        }
                        if (Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.FourPlayer ||
                            Pongout.Instance.GameSettings.PlayerMode == PongoutData.Game_Mode.FourPlayer)
                        {
                            if (PointMode4P.Contains(s))
                                temp.Add(s);
                        }
                    }
                }
                mapScroll.List = temp;
            }
            else
            {
                mapScroll.List = loads;
            }
            // Selecting a map copies its name into the play list, and the map list keeps its
            // entries, so one map can be queued more than once.
            mapScroll.SelectionMade += addToList;

            addComponenet(mapScroll);
            // The map list starts focused, so HandleInput skips its search for a first component.
            mapScroll.IsSelected = true;
            selectedComp = mapScroll;
            
            playList = new ScrollPanel(new Vector2(451, 240),
                smallFont, panel, up, down, "Play List");

            playList.SelectionMade += removeFromList;

            addComponenet(playList);

            Texture2D over = screenContent.Load<Texture2D>(@"GUI\Buttons\small");
            playBtn = new BackGroundButton(new Vector2(745, 400), "Play", smallFont, over);
            playBtn.Selected += nextSelect;
            addComponenet(playBtn);
            // Play starts disabled, and addToList and removeFromList turn it on or off as the play
            // list fills or empties.
            playBtn.IsEnabled = false;
            BackGroundButton back = new BackGroundButton(new Vector2(934, 400), "Back", smallFont, over);
            addComponenet(back);
            back.Selected += backSelect;

            //connections
            mapScroll.RightConnection = playList;
            // These links decide where left and right movement goes: map list, play list, Play,
            // Back, in that order. The map list has no left link and Back has no right link.
            playList.LeftConnection = mapScroll;
            playList.RightConnection = playBtn;
            playBtn.RightConnection = back;
            playBtn.LeftConnection = playList;
            back.LeftConnection = playBtn;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Closes this screen without changing GameSettings.
        /// </summary>
        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        void nextSelect(object sender, PlayerIndexEventArgs e)
        {
            for (int i = 0; i < 4; i++)
            {
                // Clears the running totals for all four player slots, so a new series starts at
                // zero.
                Pongout.Instance.cumPlayerScores[i] = 0;
            }

            // The existing LevelFiles list is reused, and the Add loop below needs it to be
            // non-null.
            if (Pongout.Instance.GameSettings.LevelFiles != null)
            {
                Pongout.Instance.GameSettings.LevelFiles.Clear();
            }

            // Levels are added in play-list order and duplicates stay, so a map picked twice is
            // played twice.
            foreach (string s in playList.List)
            {
                Pongout.Instance.GameSettings.LevelFiles.Add(
                    LevelManager.Instance.GetLevel(s));
            }
            if (Pongout.Instance.GameSettings.NetworkedGame)
            {
                // The level count must be set before createNetworkSession, which copies it into
                // the session properties.
                NetworkManager.Instance.NumberOfLevels = 
                    Pongout.Instance.GameSettings.LevelFiles.Count;
                createNetworkSession();
            }
            else
            {
                LoadingScreen.Load(ScreenManager, true, null,
                   new GameplayScreen());
            }

        }
        
        void createNetworkSession()
        {
            try
            {
                // Choose the gamers for the session.
                IEnumerable<SignedInGamer> selectedGamers = NetworkSessionComponent.ChooseGamers(
                    NetworkManager.Instance.SessionType, ControllingPlayer.Value);

                // Create the session properties.
                NetworkSessionProperties properties = new NetworkSessionProperties();

                // Slots 0, 1 and 2 of the session properties hold the game mode, level count and
                // player count. Any code that reads them must use the same slots.
                properties[0] =
                    (int)NetworkManager.Instance.GameMode;
                properties[1] =
                    NetworkManager.Instance.NumberOfLevels;
                properties[2] =
                    NetworkManager.Instance.NumberOfPlayers;


                // Begin the create session operation.
                IAsyncResult asyncResult =
                    NetworkSession.BeginCreate(NetworkManager.Instance.SessionType, selectedGamers.Count(),
                                               NetworkManager.Instance.NumberOfPlayers, 0, properties,
                                               null, null);


                // Show a busy screen while the operation completes.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);

                // The lobby is reached only through this handler, after the asynchronous create
                // finishes.
                busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                // A failure while choosing gamers or starting the create shows an error screen and
                // does not propagate.
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }


        /// <summary>
        /// Event handler for when the Create Session operation finishes.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // EndCreate rethrows any failure of the asynchronous create, and the catch below
                // turns it into an error screen.
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);

                // The session is registered with the screen manager before the lobby screen is
                // added.
                NetworkSessionComponent.Create(ScreenManager, networkSession);

                // Go to the lobby screen.
                ScreenManager.AddScreen(new LobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }


        void addToList(object sender, PlayerIndexEventArgs e)
        {
            ScrollPanel thisList = (ScrollPanel)sender;
            // No map fits this player count and mode (the trial lists have none for 1 or 3
            // players), so there is nothing to add.
            if (thisList.List.Count == 0)
                return;
            // Appends the highlighted map name, then scrolls to and selects the new last row, so
            // the newest entry is in view.
            playList.List.Add(thisList.List[thisList.SelectedIndex]);
            playList.scrollToBottom();

            if (playList.List.Count > 0)
            {
                playBtn.IsEnabled = true;
            }
            else
            {
                playBtn.IsEnabled = false;
            }

            playList.SelectedIndex = playList.List.Count - 1;
        }

        void removeFromList(object sender, PlayerIndexEventArgs e)
        {
            // The sender is the play list itself, so SelectedIndex is the play-list row to remove.
            ScrollPanel thisList = (ScrollPanel)sender;
            if (playList.List.Count > 0)
            {
                playList.List.RemoveAt(thisList.SelectedIndex);
                // Moves the selection back when it points past the end. Removing the last of three
                // entries moves it from 2 to 1.
                if (thisList.SelectedIndex > playList.List.Count - 1)
                {
                    thisList.SelectedIndex = playList.List.Count - 1;
                }
                if (playList.List.Count > 0)
                {
                    playBtn.IsEnabled = true;
                }
                else
                {
                    playBtn.IsEnabled = false;
                    playList.SelectedIndex = playList.List.Count - 1;
                }
            }
        }

        public override void HandleInput(InputState input)
        {

            if (menuComps.Count > 0)
            { 
                PlayerIndex player;
                // If nothing is selected yet, focus goes to the first enabled component that is
                // not a header or image panel.
                if (selectedComp == null && menuComps.Count > 0)
                {
                    foreach (MenuComponent comp in menuComps)
                    {
                        if ((comp.GetType() != typeof(ImagePanel)) &&
                            (comp.GetType() != typeof(HeaderPanel)) &&
                             comp.IsEnabled)
                        {
                            selectedComp = comp;

                            comp.IsSelected = true;
                            comp.IsActive = true;

                            break;
                        }
                    }
                }
                
                // Up, down or select goes to the current component when it is active. That
                // component handles the input itself, and the rest of this method is skipped.
                if (input.IsDownDown(ControllingPlayer) ||
                    input.IsUpDown(ControllingPlayer) ||
                    input.IsMenuSelect(ControllingPlayer, out player))
                {
                    if (selectedComp.IsActive && selectedComp != null)
                    {
                        selectedComp.handleInput(input, ControllingPlayer);
                        return;
                    }
                    
                }

                // The current component is deselected before checkMenuMovement can move the
                // selection elsewhere.
                MenuComponent lastSelected = SelectedEntry;

                lastSelected.IsActive = false;
                lastSelected.IsSelected = false;

                checkMenuMovement(input);

                if (SelectedEntry.GetType() == typeof(BackGroundButton))
                {
                    BackGroundButton ent = (BackGroundButton)SelectedEntry;
                    // When movement lands on Back from a component that is not a button, and Play
                    // is enabled, focus goes to Play instead.
                    if (ent.Text.Equals("Back"))
                    {
                        if (lastSelected.GetType() != typeof(BackGroundButton))
                        {
                            if (playBtn.IsEnabled)
                            {
                                SelectedEntry.IsSelected = false;
                                selectedComp = playBtn;
                                SelectedEntry.IsSelected = true;
                            }
                        }
                    } 
                    selectedComp.IsSelected = true;
                }
                else
                {
                    // Panels are made both selected and active, so their next up, down or select
                    // input goes to them through the branch above. Buttons are only marked
                    // selected.
                    selectedComp.IsActive = true;
                    selectedComp.IsSelected = true;
                }

                // Select and cancel are checked after movement, so they act on the component that
                // is selected now.
                if (input.IsMenuSelect(ControllingPlayer, out player))
                {
                    OnSelectEntry(player);
                }

                if (input.IsMenuCancel(ControllingPlayer, out player))
                {
                    OnCancel(player);
                }
            }
        }
    }
}
