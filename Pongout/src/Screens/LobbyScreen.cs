using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Pongout.StateManager;
using Pongout.Util;
using Pongout.Input;
using Pongout.Sound;
using Pongout.World;
using Pongout.Networking;
using Pongout.Networking.Messages;

using PongoutData;

namespace Pongout.Screens
{
    /// <summary>
    /// Lobby shown between joining a session and the match. The host owns the seating and the map
    /// list and sends them out. Guests ask for the maps, then receive the seating order and the
    /// final GameSettings.
    /// </summary>
    class LobbyScreen : GameScreen
    {
        #region Fields

        NetworkSession networkSession;

        // Texture for displaying the ready status of each player
        Texture2D isReadyTexture;
        Texture2D hasVoiceTexture;
        Texture2D isTalkingTexture;
        Texture2D voiceMutedTexture;

        // List of level names to be passed to Gameplay screen
        List<String> mapNames;

        GameSettings m_GameSettings;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LobbyScreen(NetworkSession networkSession)
        {
            NetworkManager networkManager = NetworkManager.Instance;
            networkManager.NetworkSession = networkSession;
            this.networkSession = networkSession;
            m_GameSettings = Pongout.Instance.GameSettings;

            // Only the first local gamer becomes the manager's LocalGamer, even when several are
            // signed in.
            networkManager.LocalGamer = networkSession.LocalGamers[0];
            
            // Lobby screen uses transitions that are slower than the default.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            mapNames = new List<String>();
            // Hook up some networking events 
            AddEvents(networkSession);

            // Each non-host local gamer asks the host, and only the host, for the map list. The
            // host answers in Update.
            foreach (var item in networkSession.LocalGamers)
            {
                if (!item.IsHost)
                {
                    BoolNetworkMessage readyMsg = new BoolNetworkMessage(NetworkMessageName.GameJoined);
                    readyMsg.Value = true;
                    List<NetworkGamer> toList = new List<NetworkGamer>();
                    toList.Add(networkSession.Host);
                    readyMsg.ToList = toList;

                    NetworkManager.Instance.AddToSendList(readyMsg);
                }
            }
        }

        // Creates player spot settings for the host from the gamers in the session

        void SetGameSettings(NetworkSession networkSession, int cPlayers)
        {
            // Rebuilds all four spots from scratch. The first cPlayers slots take gamers in
            // AllGamers order, and the rest are marked None. cPlayers is expected to be at most 4,
            // the size of both the spot array and the box table. A slot below cPlayers with no
            // matching gamer is marked None too, as an empty seat.
            NetworkManager networkManager = NetworkManager.Instance;
            // Top-left screen position of each player box, indexed by spot number.
            Vector2[] playerBoxes = new Vector2[]
            {
                new Vector2(150 + 20, 335), //P1
                new Vector2(810, 335), //P2
                new Vector2(471 + 20, 230), //P3
                new Vector2(471 + 20, 440)  //P4
            };

            // The map list comes from the host's own level files. This is the list sent to guests
            // who ask.
            mapNames.Clear();
            foreach (Level level in Pongout.Instance.GameSettings.LevelFiles)
            {
                mapNames.Add(level.Name);
            }
            
            GamerCollection<NetworkGamer> gamers = networkSession.AllGamers;

            m_GameSettings.PlayerInfos = new Spot[4];

            for (int i = 0; i < cPlayers; i++)
            {
                if (i <= networkManager.MaxGamers && i < gamers.Count)
                {
                    NetworkGamer g = gamers[i];
                    DebugLog.WriteEntry("Set Game Settings on GamerJoined()", String.Format("{0} : {1}", g.GetType().ToString(), g.Gamertag));
                    Spot playerInfo = new Spot();
                    playerInfo.SpotNumber = i;
                    playerInfo.gamer = g;
                    // Only local gamers get a Controler, bound to their signed-in PlayerIndex.
                    // Remote gamers get none.
                    if (g.IsLocal)
                    {
                        LocalNetworkGamer localG = (LocalNetworkGamer)g;
                        playerInfo.control = new Controler(localG.SignedInGamer.PlayerIndex);
                        playerInfo.choice = Player_Choice.Humman;
                    }
                    else
                    {
                        playerInfo.choice = Player_Choice.Networked;
                    }
                    playerInfo.boxTopLeft = playerBoxes[i];

                    m_GameSettings.PlayerInfos[i] = playerInfo;
                }
             }
            // Marking the leftover spots None is what lets the open-spot searches find them.
            for (int i = Math.Min(cPlayers, gamers.Count); i < 4; i++)
            {
                Spot playerInfo = new Spot();

                playerInfo.choice = Player_Choice.None;
                playerInfo.SpotNumber = i;

                m_GameSettings.PlayerInfos[i] = playerInfo;
            }
        }
        /// <summary>
        /// Hooks up the network session events
        /// </summary>
        void AddEvents(NetworkSession networkSession)
        {
            // Both handlers are removed in GameStarted. Adding them anywhere else would double the
            // calls.
            networkSession.GamerJoined += GamerJoined;
            networkSession.GameStarted += GameStarted;
        }

        /// <summary>
        /// Unhooks the network session events
        /// </summary>
        void RemoveEvents(NetworkSession networkSession)
        {
            networkSession.GamerJoined -= GamerJoined;
            networkSession.GameStarted -= GameStarted;
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when someone joins the session.
        /// </summary>
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            // Each joining gamer gets a PlayerTag. The host re-seats everyone on every join. A
            // guest only reserves NumberOfPlayers empty entries and waits for the host's order
            // list and settings.
            PlayerTag tag = new PlayerTag(e.Gamer);
            e.Gamer.Tag = tag;

            int numPlayers = m_GameSettings.NumberOfPlayers;
            if (networkSession.IsHost)
            {
                this.SetGameSettings(networkSession, numPlayers);
            }
            else
            {
                m_GameSettings.PlayerInfos = new Spot[numPlayers];//reserves space for proper # of gamers
            }
        }
        void GameStarted(object sender, GameStartedEventArgs e)
        {
            NetworkManager networkManager = NetworkManager.Instance;
            // Pumps the network first, so the GameSettingsMessage the host flushed just before
            // StartGame is in the received list.
            networkManager.Update(null);

            if (!networkSession.IsHost)
            {
                // Guests take the first settings message. If none has arrived, the list is empty
                // and gs[0] throws.
                List<NetworkMessage> gs = networkManager.getMessagesByType(NetworkMessageType.GameSettings);

                GameSettingsMessage gsMsg = gs[0] as GameSettingsMessage;
                Pongout.Instance.GameSettings = gsMsg.GameSettings;
            }
            else
            {
                // The host already holds the settings it broadcast.
                Pongout.Instance.GameSettings = m_GameSettings;
            }

			//The lobby screen has no further use now; the session has started
			RemoveEvents(networkSession);
			
			// Adds 400 ms of simulated latency to the session from the start of the match on.
			networkSession.SimulatedLatency = new TimeSpan(0, 0, 0, 0, 400);

            LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen());
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent LobbyScreen tries to load this same content, it will just
        /// get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            isReadyTexture = content.Load<Texture2D>(@"GUI\Network\chat_ready");
            hasVoiceTexture = content.Load<Texture2D>(@"GUI\Network\chat_able");
            isTalkingTexture = content.Load<Texture2D>(@"GUI\Network\chat_talking");
            voiceMutedTexture = content.Load<Texture2D>(@"GUI\Network\chat_mute");
        }

        /// <summary>
        /// Updates the state of the network session, moving the
        /// game on when it starts.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            NetworkManager networkManager = NetworkManager.Instance;
            // Set every frame so the rest of the game treats this as a networked match.
            networkManager.IsNetworked = true;

            if (!IsExiting)
            {
                // Tell the host to start the game.
                if (networkSession.SessionState != NetworkSessionState.Playing)
                {
                    // The settings are queued and flushed before StartGame, so guests have them
                    // when their GameStarted fires. The Playing check keeps this from repeating
                    // once the match is under way.
                    if (networkSession.IsHost && networkSession.IsEveryoneReady)
                    {
                        //Broacasts the game settings to others and tells them to start
                        networkManager.AddToSendList(new GameSettingsMessage(m_GameSettings));
                        networkManager.Update(null);
                        networkSession.StartGame();
                    }
                }
                if (networkSession.IsHost)
                {
                    if (NetworkManager.Instance.ReceivedMessages.Count > 0)
                    {
                        // Each request gets the map list addressed only to the gamer who sent it.
                        // The host's own list object is attached, not a copy.
                        List<NetworkMessage> lookingForMaps = NetworkManager.Instance.getMessagesByName(NetworkMessageName.GameJoined);

                        foreach (var item in lookingForMaps)
                        {
                            TextListNetworkMessage maps = new TextListNetworkMessage(NetworkMessageName.MapNameList);
                            List<NetworkGamer> toList = new List<NetworkGamer>();
                            toList.Add(item.Owner);
                            maps.ToList = toList;
                            maps.MessageList = this.mapNames;
                            NetworkManager.Instance.AddToSendList(maps);
                        }
                    }
                }
                // MapNameList replaces the shown map list, and PlayerOrder re-seats players. Other
                // message names are ignored here.
                foreach (var item in NetworkManager.Instance.ReceivedMessages)
                {
                    switch (item.MessageName)
                    {
                        case NetworkMessageName.MapNameList:
                            TextListNetworkMessage newMaps = item as TextListNetworkMessage;
                            mapNames = newMaps.MessageList;
                            break;
                        case NetworkMessageName.PlayerOrder:
                            ByteListNetworkMessage newOrder = item as ByteListNetworkMessage;
                            handlePlayerOrderList(newOrder);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        //Assigns Player spots interpreted from list, does not rebroadcast the list
        private void handlePlayerOrderList(ByteListNetworkMessage blMsg)
        {
            // Seats gamers in the order of the received ids, each into the first spot still marked
            // None. Ids with no matching gamer in the session are skipped. Once no usable spot is
            // left, the rest of the list is dropped.
            Vector2[] playerBoxes = new Vector2[]
            {
                new Vector2(150 + 20, 335), //P1
                new Vector2(810, 335), //P2
                new Vector2(471 + 20, 230), //P3
                new Vector2(471 + 20, 440)  //P4
            };

            foreach (byte id in blMsg.ByteList)
            {
                NetworkGamer newGamer = null;
                // Find the right gamer
                foreach (var gamer in networkSession.AllGamers)
                {
                    if (gamer.Id == id)
                    {
                        newGamer = gamer;
                        break;
                    }
                }
                if (newGamer == null)
                {
                    continue;
                }
                //find first unmapped spot
                Spot newSpot = new Spot();
                bool spotFound = false;
                // Also bounded by the array length, because a guest's array is sized to
                // NumberOfPlayers and can be shorter than 4.
                for (int i = 0; i < 4 && i < m_GameSettings.PlayerInfos.Length; i++)
                {
                    if (m_GameSettings.PlayerInfos[i].choice == Player_Choice.None)
                    {
                        newSpot = m_GameSettings.PlayerInfos[i];
                        // The box comes from the slot's position i, while the write-back below
                        // uses the spot's own SpotNumber.
                        newSpot.boxTopLeft = playerBoxes[i];
                        spotFound = true;
                        break;
                    }
                }
                // An out-of-range SpotNumber ends the whole pass instead of skipping just this
                // gamer.
                if (!spotFound || newSpot.SpotNumber < 0 || newSpot.SpotNumber >= m_GameSettings.PlayerInfos.Length)
                {
                    break;
                }

                if (newGamer.IsLocal)
                {
                    LocalNetworkGamer localG = (LocalNetworkGamer)newGamer;
                    newSpot.gamer = localG;
                    newSpot.choice = Player_Choice.Humman;
                    newSpot.control = new Controler(localG.SignedInGamer.PlayerIndex);
                }
                else
                {
                    newSpot.gamer = newGamer;
                    newSpot.choice = Player_Choice.Networked;
                    newSpot.control = null;
                }

                m_GameSettings.PlayerInfos[newSpot.SpotNumber] = newSpot;
            }
        }

        /// <summary>
        /// Seats a remote player in the first spot marked None, then sends the full seating order
        /// to everyone so guests can rebuild it with handlePlayerOrderList.
        /// </summary>
        private void addPlayerToSpotList(NetworkGamer player)
        {
            Spot openSpot;
            openSpot = new Spot();
            //find first unmapped spot
            for (int i = 0; i < 4; i++)
            {
                if (m_GameSettings.PlayerInfos[i].choice == Player_Choice.None)
                {
                    openSpot = m_GameSettings.PlayerInfos[i];
                    break;
                }
            }

            openSpot.gamer = player;
            openSpot.control = null;
            openSpot.choice = Player_Choice.Networked;

            m_GameSettings.PlayerInfos[openSpot.SpotNumber] = openSpot;

            //Rebroadcast Byte List to everyone
            List<byte> playerIds = new List<byte>();
            // Ids are collected in spot order and stop at the first empty spot, so a gamer after a
            // gap is left out. Receivers fill spots in exactly this order.
            for (int i = 0; i < 4; i++)
            {
                if (m_GameSettings.PlayerInfos[i].choice == Player_Choice.None)
                {
                    break;
                }
                NetworkGamer g = m_GameSettings.PlayerInfos[i].gamer as NetworkGamer;
                // Gamer ids are bytes, which is what handlePlayerOrderList matches against.
                playerIds.Add(g.Id);
            }

            ByteListNetworkMessage message = new ByteListNetworkMessage(NetworkMessageName.PlayerOrder);
            message.ByteList = playerIds;
            NetworkManager.Instance.AddToSendList(message);
        }

        /// <summary>
        /// Handles user input. Trivial since we never exit this screen until the game starts.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Look up inputs for all local players.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex index = gamer.SignedInGamer.PlayerIndex;

                // Each local gamer is checked only against its own controller index.
                if (input.IsMenuSelect(index, out playerIndex))
                {
                    HandleMenuSelect(gamer);
                }
                else if (input.IsMenuCancel(index, out playerIndex))
                {
                    HandleMenuCancel(gamer);
                }
            }
        }


        /// <summary>
        /// Player can toggle whether or not to start game
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            // The first select marks the gamer ready. A second select does something only for the
            // host, who is offered a start without everyone ready. A guest who is already ready
            // sees no change.
            if (!gamer.IsReady)
            {
                gamer.IsReady = true;
                return;
            }

            if (gamer.IsHost)
            {
                MessageBoxScreen messageBox = new MessageBoxScreen("Are you sure you want to start the game,\neven though not all players are ready?");
                messageBox.Accepted += ConfirmStartGameMessageBoxAccepted;
                ScreenManager.AddScreen(messageBox, gamer.SignedInGamer.PlayerIndex);
            }
        }

        void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The session may have started while the box was open, so StartGame is called only
            // from Lobby. As in Update, the settings are flushed first for the guests.
            if (networkSession.SessionState == NetworkSessionState.Lobby)
            {
                NetworkManager.Instance.AddToSendList(new GameSettingsMessage(m_GameSettings));
                NetworkManager.Instance.Update(null);
                networkSession.StartGame();
            }
        }

        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Cancel first withdraws readiness. Only a cancel while not ready leaves the session.
            if (gamer.IsReady)
            {
                gamer.IsReady = false;
                return;
            }
            PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
            NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
        }


        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // Slide the entries into place during transitions.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw all the gamertags
            int i = 0;
            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                DrawGamer(gamer, position);

                // Start a new column
                if (++i == 8)
                {
                    position.X += 433;
                    position.Y = 150;
                }
                else
                {
                    position.Y += ScreenManager.Font.LineSpacing;
                }
            }

            // The map list goes one column to the right of wherever the gamer list ended.
            if (mapNames.Count > 0)
            {
                position.X += 433;
                position.Y = 150;

                spriteBatch.DrawString(font, "Maps", position, Color.White);
                position.Y += font.LineSpacing * 1.5f;

                foreach (var mapName in mapNames)
                {
                    spriteBatch.DrawString(font, mapName, position, Color.White);
                    position.Y += font.LineSpacing;
                }
            }

            // Draw the screen title.
            string title = "Lobby";
            Vector2 titlePosition = new Vector2(533, 80);
            Vector2 titleOrigin = font.MeasureString(title) / 2;
            Color titleColor = new Color(192, 192, 192, (int)TransitionAlpha);
            float titleScale = 1.25f;

            // The title rises by up to 100 px during transitions.
            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, title, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        void DrawGamer(NetworkGamer gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Icon?
            Vector2 iconOffset = new Vector2(34, 0);
            Vector2 iconPos = new Vector2(0, 12);

            Vector2 currentPos = position + iconPos;

            if (gamer.IsReady)
            {
                spriteBatch.Draw(isReadyTexture, currentPos,
                            FadeAlphaDuringTransition(Color.Lime));
            }

            currentPos += iconOffset;

            // Voice status icon
            if (gamer.IsMutedByLocalUser)
            {
                spriteBatch.Draw(voiceMutedTexture, currentPos,
                            FadeAlphaDuringTransition(Color.Red));
            }
            else if (gamer.IsTalking)
            {
                spriteBatch.Draw(isTalkingTexture, currentPos,
                            FadeAlphaDuringTransition(Color.Yellow));
            }
            else if (gamer.HasVoice)
            {
                spriteBatch.Draw(hasVoiceTexture, currentPos,
                                FadeAlphaDuringTransition(Color.White));
            }

            // Gamertag

            string text = gamer.Gamertag;

            if (gamer.IsHost)
                text += " (Host)";

            Color textColor = (gamer.IsLocal) ? Color.Yellow : Color.White;
            spriteBatch.DrawString(font, text, position + iconOffset * 2,
                FadeAlphaDuringTransition(textColor));
        }

        /// <summary>
        /// Helper modifies a color to fade its alpha value during screen transitions.
        /// </summary>
        Color FadeAlphaDuringTransition(Color color)
        {
            // Keeps the color's RGB and replaces its alpha with the screen's transition alpha.
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }

        #endregion
    }
}
