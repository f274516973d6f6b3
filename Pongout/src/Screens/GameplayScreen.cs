/*
 * Runs one match as a screen. The constructor seeds the particle systems, the ball start speed and
 * the per-side wall state. LoadContent builds the world, players, HUD and level from the game
 * settings. Update then runs a ready-up handshake and a three-second countdown before the clocked
 * match starts. During play a seconds counter ticks down, is cut to three once the round is
 * decided, and at zero plays a game-over animation before moving to the end screen. Sides with no
 * player, or whose player is eliminated, get a wall that slides in piece by piece; eliminated
 * paddles first drift off screen and hand their balls to others.
 */
using System;
using System.Collections.Generic;
using Pongout.Networking.Messages;
using PongoutData;
using Microsoft.Xna.Framework.Audio;
using Pongout.Objects;
using Pongout.ParticleSystems;
using Pongout.StateManager;
using Pongout.World;
using Pongout.Sound;
using Pongout.AI;
using Pongout.Networking;
using Pongout.Physics;

//Need to reference the Microsoft.Xna.Framework.Game
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; // for the color
using Microsoft.Xna.Framework.Content; // for content manager
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using Pongout.GUI;
using Pongout.AI.Modes;
using Microsoft.Xna.Framework.GamerServices;

namespace Pongout.Screens
{
    // This screen implements the actual game logic.
    public class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on first load and unloaded in UnloadContent; every texture and font this screen
        /// loads comes from it, including wall pieces loaded mid-game.
        /// </summary>
        ContentManager content;

        SpriteFont gameFont;
        SpriteFont megaFont;
        SpriteFont megaFontText;

        GameWorld world;
        PlayingGUI GUI;
        
        /// <summary>
        /// Seconds left in the match, counting down from the configured duration. It reaches zero
        /// and then falls to -3 while the game-over sequence plays, and several checks cut it to 3
        /// to end a round early.
        /// </summary>
        int timeLeft;
        /// <summary>
        /// Milliseconds gathered toward the next one-second tick of timeLeft. Update resets it to 0
        /// on each tick, and clients add the round-trip time to it when a time sync arrives.
        /// </summary>
        float msCount;

        BrickKillSystem brickParticles;
        BallTrailSystem ballParticles;
        SmokeScreenDown downSmokeScreen;
        SmokeScreenLeft leftSmokeScreen;
        SmokeScreenRight rightSmokeScreen;
        SmokeScreenUp upSmokeScreen;
        LifeHitSystem lifeHitSystem;
        GameOverSystem gameOverParticles;

        /// <summary>
        /// Name plates drawn over the HUD for slots that have no player, indexed by slot.
        /// </summary>
        Texture2D[] playerPlates;

        /// <summary>
        /// Seconds value shown on the previous draw, so the tick sound plays only when it changes.
        /// </summary>
        int lastSecond;

        /// <summary>
        /// Eliminated players whose paddles are still sliding off screen; Update moves each one
        /// every frame.
        /// </summary>
        List<Player> dyingPlayers;
        /// <summary>
        /// Indexed by spot number. A null entry means the slot has no player and its side gets a
        /// wall.
        /// </summary>
        Player[] players = new Player[4];

        /// <summary>
        /// Set by createPlayers to match the layout it builds.
        /// </summary>
        bool twoPlayer = true;
        /// <summary>
        /// Per side, where 0 is left, 1 right, 2 top and 3 bottom: true while that side's wall is
        /// being built, false once the whole wall is in place.
        /// </summary>
        bool[] buildWall = new bool[4];
        /// <summary>
        /// Milliseconds since each side's wall build began; 0 means the pieces have not been made
        /// yet.
        /// </summary>
        float[] buildTime = new float[4];

        /// <summary>
        /// Paddle spawn points by slot: 0 left, 1 right, 2 top, 3 bottom, in coordinates of the 576
        /// by 576 play area.
        /// </summary>
        Vector2[] paddleStarts;

        Texture2D[] paddleTextures;
        Texture2D ballTex;

        /// <summary>
        /// Seven wall pieces per side: slots 0-6 left, 7-13 right, 14-20 top, 21-27 bottom. After a
        /// wall completes, the first slot of its range holds the single whole-wall object and the
        /// other six are null.
        /// </summary>
        BaseObject[] wallObjects = new BaseObject[28];

        Level currentLevel;

        /// <summary>
        /// Game-over animation. _GameOverPlayed stops it from starting twice, _GOSoundTimer counts
        /// milliseconds since it started, and _GOSoundPlayed makes the game-over cue play once.
        /// </summary>
        private GhettoAnimatedObject _GameOver;
        private bool _GameOverPlayed;
        private bool _GOSoundPlayed;
        private int _GOSoundTimer;

        /// <summary>
        /// Next score handed out on elimination, negated: the first player out gets -4, the next
        /// -3, and so on, so later eliminations rank higher.
        /// </summary>
        private int outOrder = 4;

        /// <summary>
        /// Exposes this screen's content manager to code that holds the screen.
        /// </summary>
        public ContentManager Content
        {
            get { return content; }
        }

        #endregion

        #region StartUp

        /// <summary>
        /// True until the countdown runs out. While it is set, Update only runs the start handshake
        /// and the wall building.
        /// </summary>
        private bool _WaitingToStart;
        
        /// <summary>
        /// A client sends its ready message once, and the host sends the start message once.
        /// </summary>
        private bool _SentRdyMsg;
        private bool _SentStartTimeMsg;
        
        /// <summary>
        /// int.MinValue means the countdown has not started. Otherwise it holds the milliseconds
        /// left before play begins: 3000, less the round trip in networked games.
        /// </summary>
        private int _TimeTillStart;
        
        /// <summary>
        /// Per slot, whether the host has heard that the slot is ready.
        /// </summary>
        private bool[] _PlayersRdy;

        /// <summary>
        /// Sets up the state that needs no graphics: start positions, clock, level choice, wall
        /// flags and particle systems. The particle systems get their content later, in
        /// LoadContent.
        /// </summary>
        public GameplayScreen()
        {
            _WaitingToStart = true;
            
            _SentRdyMsg = false;
            _SentStartTimeMsg = false;

            _TimeTillStart = int.MinValue;

            _PlayersRdy = new bool[4];

            for (int i = 0; i > 4; i++)
            {
                _PlayersRdy[i] = true;
            }
            _SentTimeSync = false;

            paddleStarts = new Vector2[4];
            paddleStarts[0] = new Vector2(16, 238);
            paddleStarts[1] = new Vector2(540, 238);
            paddleStarts[2] = new Vector2(238, 16);
            paddleStarts[3] = new Vector2(238, 540);

            dyingPlayers = new List<Player>();
            // The clock is kept in seconds; DrawTimeLeft splits it into minutes and seconds.
            timeLeft = Pongout.Instance.GameSettings.GameDurration;
            msCount = 0f;
            // The screen manager uses these for the fade in and out; Draw fades the back buffer
            // while TransitionPosition is above zero.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Only the first configured level file is used. It is loaded into the world at the end
            // of LoadContent.
            currentLevel = Pongout.Instance.GameSettings.LevelFiles[0];

            for (int i = 0; i < 4; i++)
            {
                buildTime[i] = 0f;
                buildWall[i] = false;
            }
            for (int i = 0; i < 28; i++)
            {
                wallObjects[i] = null;
            }

            // Each particle system is created and initialized now, gets its content in
            // LoadContent, and is then driven by Update and Draw.
            brickParticles = new BrickKillSystem(this, 12);
            brickParticles.Initialize();
            ballParticles = new BallTrailSystem(this, 20);
            ballParticles.Initialize();
            downSmokeScreen = new SmokeScreenDown(this, 10);
            downSmokeScreen.Initialize();
            upSmokeScreen = new SmokeScreenUp(this, 10);
            upSmokeScreen.Initialize();
            leftSmokeScreen = new SmokeScreenLeft(this, 10);
            leftSmokeScreen.Initialize();
            rightSmokeScreen = new SmokeScreenRight(this, 10);
            rightSmokeScreen.Initialize();
            lifeHitSystem = new LifeHitSystem(this, 4);
            lifeHitSystem.Initialize();
            gameOverParticles = new GameOverSystem(this, 1);
            gameOverParticles.Initialize();

            // The start speed is the minimum plus up to three quarters of the min-to-max range,
            // scaled by the settings' percentage. For example, with a range of 200 and a
            // BallSpeedPercent of 0.5, the range becomes 150 and the start speed is the minimum
            // plus 75.
            float ballSpeedDiff = Ball.MAX_BALL_SPEED - Ball.MIN_BALL_SPEED;
            ballSpeedDiff *= .75f;

            // BALL_START_SPEED is static, so this value is shared by all code that reads it.
            Ball.BALL_START_SPEED = Ball.MIN_BALL_SPEED + ballSpeedDiff * Pongout.Instance.GameSettings.BallSpeedPercent;

             // Wormholes are tracked in a static list, which is emptied here so the new match
             // starts without entries from an earlier one.
             Objects.Obstacles.WormHole.ClearWormHoleList();
        }

        

        /// <summary>
        /// Called each frame while _WaitingToStart is set. Once _TimeTillStart holds a real value,
        /// it only counts down and ends the wait at zero. Before that it runs the network
        /// handshake, or in a local game starts the 3000 ms countdown at once.
        /// </summary>
        private void RunGameStartUp(GameTime time)
        {
            if (_TimeTillStart > int.MinValue)
            {
                // With a 16 ms frame, 3000 drops to 2984, so the Ready, Set and Go phases in Draw
                // each last about a second.
                _TimeTillStart -= time.ElapsedGameTime.Milliseconds;
                if (_TimeTillStart <= 0)
                {
                    _WaitingToStart = false;
                }
                return;
            }

            if (NetworkManager.Instance.IsNetworked)
            {
                // The host gathers ready messages until it has sent the start signal, then stops
                // doing so.
                if (NetworkManager.Instance.NetworkSession.IsHost && !_SentStartTimeMsg)
                {
                    // Each ReadyToStart message marks the sender's slot and also the host's slot
                    // as ready. The message is then removed from the inbox so it is not counted
                    // again on later frames.
                    List<Networking.NetworkMessage> messages = NetworkManager.Instance.getMessagesByName(NetworkMessageName.ReadyToStart);
                    foreach (var msg in messages)
                    {
                        for (int i = 0; i < Pongout.Instance.GameSettings.PlayerInfos.Length; ++i)
                        {
                            // A slot without a gamer is skipped here and in the count below.
                            NetworkGamer gamer = (NetworkGamer)Pongout.Instance.GameSettings.PlayerInfos[i].gamer;
                         
                            if (gamer != null)
                            {
                                if (gamer == msg.Owner || gamer == NetworkManager.Instance.NetworkSession.Host)
                                {
                                    _PlayersRdy[i] = true;
                                }
                            }
                        }
                        NetworkManager.Instance.RemoveFromInboxMessage(msg);
                    }

                    // Counts slots that hold a gamer, and those that are ready or local.
                    int netGamerCount = 0;
                    int readyCount = 0;
                    for (int i = 0; i < Pongout.Instance.GameSettings.PlayerInfos.Length; ++i)
                    {
                        NetworkGamer gamer = (NetworkGamer)Pongout.Instance.GameSettings.PlayerInfos[i].gamer;

                        if (gamer != null)
                        {
                            netGamerCount++;
                            if (_PlayersRdy[i] || gamer.IsLocal)
                            {
                                readyCount++;
                            }
                        }
                    }
                    // Only slots that hold a gamer are counted, so empty or AI slots never hold up
                    // the start. The host's own console sends no ready messages, so its gamers
                    // count as ready: with only local gamers the start message goes out at once.
                    if (readyCount >= netGamerCount)
                    {
                        // The start message carries no recipient list, unlike the ready message;
                        // _SentStartTimeMsg keeps the host from sending it again.
                        BoolNetworkMessage startMsg = new BoolNetworkMessage(NetworkMessageName.Start);
                        startMsg.Value = true;

                        NetworkManager.Instance.AddToSendList(startMsg);
                        _SentStartTimeMsg = true;
                    }
                }
                else if (!_SentRdyMsg)
                {
                    // A client sends a single ReadyToStart addressed only to the host, guarded by
                    // _SentRdyMsg.
                    BoolNetworkMessage rdyMsg = new BoolNetworkMessage(NetworkMessageName.ReadyToStart);
                    rdyMsg.Value = true;

                    List<NetworkGamer> to = new List<NetworkGamer>();
                    to.Add(NetworkManager.Instance.NetworkSession.Host);
                    rdyMsg.ToList = to;

                    NetworkManager.Instance.AddToSendList(rdyMsg);

                    _SentRdyMsg = true;
                }

                // Every networked console, host included, checks for a Start message each frame
                // until its countdown begins.
                List<Networking.NetworkMessage> startMsgs = NetworkManager.Instance.getMessagesByName(NetworkMessageName.Start);
                foreach (var msg in startMsgs)
                {
                    // The countdown is shortened by the sender's round-trip milliseconds so that
                    // it ends closer to the host's. With a 120 ms round trip it starts at 2880.
                    _TimeTillStart = 3000 - msg.Owner.RoundtripTime.Milliseconds;
                    NetworkManager.Instance.RemoveFromInboxMessage(msg);
                }
            }
            else
            {
                // Local games skip the handshake and start the countdown on the first call; later
                // frames take the early return above.
                if (_TimeTillStart == int.MinValue)
                {
                    _TimeTillStart = 3000;
                }
            }
        }
        #endregion

        #region Sync
        /// <summary>
        /// Set once the host has sent the clock for the current second. Update clears it at every
        /// one-second tick, so at most one sync goes out per second value.
        /// </summary>
        bool _SentTimeSync;

        /// <summary>
        /// A function that syncs the game time between the host and clients
        /// </summary>
        private void SyncPlayTime()
        {
            // The host sends timeLeft whenever it is a whole number of minutes, such as 120, 60 or
            // 0, once for each such second.
            if (NetworkManager.Instance.NetworkSession.IsHost)
            {
                if (timeLeft%60 == 0 && !_SentTimeSync)
                {
                    IntMessage syncMsg = new IntMessage(NetworkMessageName.TimerUpdate, timeLeft);
                    NetworkManager.Instance.AddToSendList(syncMsg);
                    _SentTimeSync = true;
                }
            }
            else
            {
                // Clients apply every TimerUpdate waiting in the inbox in turn, so when several
                // arrive the last one wins.
                List<NetworkMessage> timeMsgs = NetworkManager.Instance.getMessagesByName(NetworkMessageName.TimerUpdate);
                foreach (var msg in timeMsgs)
                {
                    var m = (IntMessage)msg;

                    timeLeft = m.Value;
                    // The client copies the host's seconds. It also pushes the millisecond count
                    // on by the round-trip time, so the next tick comes sooner and the delay is
                    // made up. With a 90 ms round trip and msCount at 500, msCount becomes 590.
                    msCount += m.Owner.RoundtripTime.Milliseconds;
                    NetworkManager.Instance.RemoveFromInboxMessage(msg);
                }
            }
        }
        #endregion

        #region File Loading

        /// <summary>
        /// The order matters. Paddle and ball textures and the world must exist before initPlayer
        /// uses them. The players must exist before the lives, life bars, GUI and level load read
        /// the players array.
        /// </summary>
        public override void LoadContent()
        {
            brickParticles.LoadContent();
            ballParticles.LoadContent();
            upSmokeScreen.LoadContent();
            downSmokeScreen.LoadContent();
            leftSmokeScreen.LoadContent();
            rightSmokeScreen.LoadContent();
            lifeHitSystem.LoadContent();
            gameOverParticles.LoadContent();

            // The content manager is only created on the first load, so a second call reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            paddleTextures = new Texture2D[4];
            paddleTextures[0] = content.Load<Texture2D>("Paddles\\blue");
            paddleTextures[1] = content.Load<Texture2D>("Paddles\\red");
            paddleTextures[2] = content.Load<Texture2D>("Paddles\\Yellow");
            paddleTextures[3] = content.Load<Texture2D>("Paddles\\Green");
            ballTex = content.Load<Texture2D>("ball3");

            gameFont = content.Load<SpriteFont>("gamefont");
            megaFont = content.Load<SpriteFont>("megafont");
            megaFontText = content.Load<SpriteFont>("megafont2");

            // Builds the world, camera, collision handler and corner blocks, which initPlayer then
            // adds paddles and balls to.
            setUpGameWorld();

            // Each spot fills players[SpotNumber] or marks its side to be walled.
            foreach(Spot s in Pongout.Instance.GameSettings.PlayerInfos)
            {
                initPlayer(s);
            }

            // In LifeBaddle each player gets 3 lives here, replacing the 1 set in initPlayer.
            foreach (Player p in players)
            {
                if (p != null && Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                {
                    p.Lives = 3;
                }
            }

            // Life bars are only built in LifeBaddle, after the players exist.
            if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
            {
                setUpLifeBars();
            }

            {
                SpriteFont font = content.Load<SpriteFont>("playingFont13");

                Texture2D playingGUI = content.Load<Texture2D>("GUI//playingGUI");

                Texture2D leftArrow = content.Load<Texture2D>("GUI//leftactivearrow");
                Texture2D leftStatArrow = content.Load<Texture2D>("GUI//leftstaticarrow");

                Texture2D rightArrow = content.Load<Texture2D>("GUI//rightactivearrow");
                Texture2D rightStatArrow = content.Load<Texture2D>("GUI//rightstaticarrow");

                Texture2D lifeBox = content.Load<Texture2D>("GUI//lifebox");

                Texture2D colorBorder = content.Load<Texture2D>("GUI//colorborder");

                // The GUI receives the same players array object, so it sees any later change to
                // its entries.
                GUI = new PlayingGUI(playingGUI, this.players, font, leftArrow, leftStatArrow, rightArrow,
                    rightStatArrow, lifeBox, colorBorder);

                playerPlates = new Texture2D[4];
                playerPlates[0] = content.Load<Texture2D>("GUI//Plates//player1plate");
                playerPlates[1] = content.Load<Texture2D>("GUI//Plates//player2plate");
                playerPlates[2] = content.Load<Texture2D>("GUI//Plates//player3plate");
                playerPlates[3] = content.Load<Texture2D>("GUI//Plates//player4plate");

                // The level is loaded last, once the world and every paddle and ball are in place.
                currentLevel.Load(world, players);

                {

                    // Loads the 18 game-over frames named gover0001 to gover0018. The prefix drops
                    // one zero from frame 10 on, so every number has four digits.
                    List<Texture2D> frames = new List<Texture2D>();

                    for (int i = 1; i <= 18; i++)
                    {
                        string s = "GameOver//gover000";
                        if (i >= 10)
                            s = "GameOver//gover00";

                        Texture2D tex = content.Load<Texture2D>(s + i);
                        frames.Add(tex);
                    }

                    _GameOver = new GhettoAnimatedObject(frames, 34, Vector2.Zero);
                }

                // Background music is set and started only after all content is loaded.
                SoundEngine.getEngine().setBackgroundMusic(SoundEngine.getEngine().getSoundBank("Music").GetCue("backgroundMusic"));
                
                SoundEngine.getEngine().playBackgroundMusic();
                // Resets the game's elapsed time, so the time spent loading is not seen as one
                // long frame by the first Update.
                this.ScreenManager.Game.ResetElapsedTime();
            }
        }

        #endregion

        #region unloading

        /// <summary>
        /// Stops the music, releases this screen's content and disposes every object in the world's
        /// OtherObjects list.
        /// </summary>
        public override void UnloadContent()
        {
            SoundEngine.getEngine().stopBackgroundMusic();

            content.Unload();

            foreach (BaseObject o in world.OtherObjects)
            {
                o.Dispose();
            }
        }

        #endregion

        #region Update the game

        /// <summary>
        /// Each frame while the screen is active, it runs the start handshake and wall building
        /// until the countdown ends. After that it advances the game-over animation, the one-second
        /// clock, network time sync and the slide-out of eliminated paddles. While time remains, it
        /// also updates the world, walls and particle systems.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // While IsActive is false, the clock, world and walls all stand still.
            if (IsActive)
            {
                if (_WaitingToStart)
                {
                    RunGameStartUp(gameTime);

                    // Walls for empty slots already slide in during the wait and the countdown.
                    wallBuildUpdate(gameTime);
                    return;
                }

                // The game-over animation and its particles are updated every frame, both before
                // and after the clock runs out.
                _GameOver.update(gameTime);
                gameOverParticles.Update(gameTime);

                // The cue plays 750 ms after the animation starts, because this timer is reset to
                // 0 when it starts.
                _GOSoundTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (_GOSoundTimer >= 750 && !_GOSoundPlayed && _GameOverPlayed)
                {
                    _GOSoundPlayed = true;
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("GameOver");
                }

                // One-second tick. When the clock drops below 1, the game-over animation and
                // particle burst start once. Three ticks later, when timeLeft falls below -2, the
                // end screen loads, so the animation shows for about three seconds after 0:00.
                if (msCount >= 1000)
                {
                    timeLeft--;
                    _SentTimeSync = false;
                    if (timeLeft < 1)
                    {
                        if (!_GameOver.Playing && !_GameOverPlayed)
                        {
                            _GameOver.play();
                            // The burst is placed at the centre of the 1280 by 720 layout that
                            // Draw uses.
                            gameOverParticles.AddParticles(new Vector2(640, 360));
                            _GameOverPlayed = true;
                            _GOSoundTimer = 0;
                        }
                        if (timeLeft < -2)
                        {
                            endGame();
                        }
                    }
                    msCount = 0;

                    // After the tick, a decided round is cut short to three seconds: in LifeBaddle
                    // when no balls are left, otherwise when balls or bricks run out. For example,
                    // at 95 seconds with no bricks left, this tick takes timeLeft to 94 and then
                    // to 3, and the next ticks give 2, 1 and 0.
                    if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                    {
                        if (world.BallCount <= 0)
                        {
                            if (timeLeft > 3)
                            {
                                timeLeft = 3;
                                msCount = 0;
                            }
                        }
                    }
                    else
                    {
                        if (world.BallCount <= 0 || world.BrickCount <= 0)
                        {
                            if (timeLeft > 3)
                            {
                                timeLeft = 3;
                                msCount = 0;
                            }
                        }
                    }
                }

                // Sync runs after the tick, so the host sees the new timeLeft and the cleared
                // _SentTimeSync flag.
                if (NetworkManager.Instance.IsNetworked)
                {
                    SyncPlayTime();
                }

                // Time is added after the tick check, so a tick fires on the first frame that
                // begins with at least 1000 ms gathered. Whatever exceeds 1000 is dropped when
                // msCount is reset.
                msCount += (float)gameTime.ElapsedGameTime.Milliseconds;

                // In LifeBaddle, entries are taken out of dyingPlayers by the wall builders when a
                // wall completes; those run later in this frame, after this loop.
                for (int i = 0; i < dyingPlayers.Count; i++)
                {
                    movePlayerOffScreen(dyingPlayers[i], gameTime);
                }

                // Once the clock reaches zero, the world, walls and their particles stop updating.
                // The HUD and the game-over particles still update so the game-over frames keep
                // showing.
                if (timeLeft > 0)
                {
                    // Once the clock reaches zero, the world, walls and particles freeze in place;
                    // only the HUD and the game-over pieces keep moving.
                    wallBuildUpdate(gameTime);
                    world.Update(gameTime);
                    brickParticles.Update(gameTime);
                    ballParticles.Update(gameTime);
                    upSmokeScreen.Update(gameTime);
                    downSmokeScreen.Update(gameTime);
                    leftSmokeScreen.Update(gameTime);
                    rightSmokeScreen.Update(gameTime);
                    lifeHitSystem.Update(gameTime);
                }
                GUI.update(gameTime);
            }
        }

        /// <summary>
        /// Hands over through the loading screen to a background and the end screen, which receives
        /// the players array with their scores.
        /// </summary>
        private void endGame()
        {
            LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new GameEndScreen(players));
        }
        #endregion

        #region Handle User Input (Pause Game)
        /// <summary>
        /// Opens the pause menu for the pad that asked for it. When no spot is human, any pad may
        /// pause; otherwise only a pad bound to some spot may pause, by pressing pause or by being
        /// unplugged.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.

            bool noHumman = true;

            // noHumman stays true only if no spot's choice is Humman.
            foreach (Spot s in Pongout.Instance.GameSettings.PlayerInfos)
            {
                if (s.choice == Player_Choice.Humman)
                {
                    noHumman = false;
                }
            }

            GamePadState player0 = input.CurrentGamePadStates[(int)PlayerIndex.One];
            GamePadState player1 = input.CurrentGamePadStates[(int)PlayerIndex.Two];
            GamePadState player2 = input.CurrentGamePadStates[(int)PlayerIndex.Three];
            GamePadState player3 = input.CurrentGamePadStates[(int)PlayerIndex.Four];

            bool player0Disconnected = !player0.IsConnected && input.GamePadWasConnected[(int)PlayerIndex.One];
            bool player1Disconnected = !player1.IsConnected && input.GamePadWasConnected[(int)PlayerIndex.Two];
            bool player2Disconnected = !player2.IsConnected && input.GamePadWasConnected[(int)PlayerIndex.Three];
            bool player3Disconnected = !player3.IsConnected && input.GamePadWasConnected[(int)PlayerIndex.Four];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!

            if (noHumman)
            {
                // With no human spots, the first local pad found pressing pause gets the menu.
                for (int i = 0; i < InputState.MaxInputs; i++)
                {
                    if (input.IsPauseGame((PlayerIndex)i))
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(), (PlayerIndex)i);
                        return;
                    }
                }
            }

            // Pads are checked in index order, and the first one that qualifies opens the menu and
            // ends the checks.
            if (input.IsPauseGame(PlayerIndex.One) || player0Disconnected)
            {
                if (PlayerIsHumman(PlayerIndex.One))
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), PlayerIndex.One);
                    return;
                }
            }

            if (input.IsPauseGame(PlayerIndex.Two) || player1Disconnected)
            {
                if (PlayerIsHumman(PlayerIndex.Two))
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), PlayerIndex.Two);
                    return;
                }
            }

            if (input.IsPauseGame(PlayerIndex.Three) || player2Disconnected)
            {
                if (PlayerIsHumman(PlayerIndex.Three))
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), PlayerIndex.Three);
                    return;
                }
            }

            if (input.IsPauseGame(PlayerIndex.Four) || player3Disconnected)
            {
                if (PlayerIsHumman(PlayerIndex.Four))
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(), PlayerIndex.Four);
                    return;
                }
            }
        }

        /// <summary>
        /// True when some spot has a control whose Player is the given pad index. It looks at bound
        /// controls rather than at Spot.choice.
        /// </summary>
        private bool PlayerIsHumman(PlayerIndex index)
        {
            foreach (Spot s in Pongout.Instance.GameSettings.PlayerInfos)
            {
                if (s.control != null)
                {
                    if (s.control.Player == index)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        #endregion

        #region Draw the game

        /// <summary>
        /// Draws the world, then in one sprite batch the particles, the start overlay, the GUI, the
        /// clock, the empty-slot plates and the game-over animation, and finally applies the
        /// transition fade.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            // The world is drawn before this method's batch begins, so everything below is drawn
            // on top of it.
            world.draw();
            //Draw Particles
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // All particle systems share this batch with the HUD and use non-premultiplied
            // blending.
            brickParticles.Draw(gameTime);
            ballParticles.Draw(gameTime);
            upSmokeScreen.Draw(gameTime);
            downSmokeScreen.Draw(gameTime);
            rightSmokeScreen.Draw(gameTime);
            leftSmokeScreen.Draw(gameTime);
            lifeHitSystem.Draw(gameTime);
            gameOverParticles.Draw(gameTime);

            // While waiting, a countdown overlay is shown once _TimeTillStart is set; before that,
            // a Waiting For Players panel covers the whole play area.
            if (_WaitingToStart)
            {
                if (_TimeTillStart > int.MinValue)
                {
                    Rectangle r = new Rectangle(540, 260, 200, 200);
                    spriteBatch.Draw(ScreenManager.blankTexture, r, new Color(Color.Black, (byte)200));

                    // The text depends on the time left: Ready above 2000 ms, Set above 1000, then
                    // Go!! until the wait ends at 0.
                    if (_TimeTillStart > 2000)
                    {
                        string s = "Ready";

                        // Centres the text on the 1280 by 720 screen by subtracting half of its
                        // measured size.
                        Vector2 pos = new Vector2(1280, 720) / 2;
                        pos.X -= megaFont.MeasureString(s).X / 2;
                        pos.Y -= megaFont.MeasureString(s).Y / 2;

                        spriteBatch.DrawString(megaFont, s, pos, new Color(Color.White, (byte)200));
                    }
                    else if (_TimeTillStart > 1000)
                    {
                        string s = "Set";

                        Vector2 pos = new Vector2(1280, 720) / 2;
                        pos.X -= megaFont.MeasureString(s).X / 2;
                        pos.Y -= megaFont.MeasureString(s).Y / 2;

                        spriteBatch.DrawString(megaFont, s, pos, new Color(Color.White, (byte)200));
                    }
                    else
                    {
                        string s = "Go!!";

                        Vector2 pos = new Vector2(1280, 720) / 2;
                        pos.X -= megaFont.MeasureString(s).X / 2;
                        pos.Y -= megaFont.MeasureString(s).Y / 2;

                        spriteBatch.DrawString(megaFont, s, pos, new Color(Color.White, (byte)200));
                    }
                }
                else
                {
                    // The dark panel covers the world's 576 by 576 area at its starting position.
                    Rectangle r = new Rectangle(GameWorld.WorldStartingPositionX, GameWorld.WorldStartingPositionY, 576, 576);
                    spriteBatch.Draw(ScreenManager.blankTexture, r, new Color(Color.Black, (byte)225));

                    string line1 = "Waiting For";
                    string line2 = "Players";

                    Vector2 pos = new Vector2(1280, 720) / 2;

                    // The first line is placed one line spacing above the centre and the second at
                    // the centre, each centred on x 640.
                    pos.X -= megaFont.MeasureString(line1).X/2;
                    pos.Y -= megaFont.LineSpacing;
                    
                    spriteBatch.DrawString(megaFont, line1, pos, new Color(Color.White, (byte)200));
                    
                    pos.Y += megaFont.LineSpacing;
                    pos.X = 640 - (megaFont.MeasureString(line2).X/2);

                    spriteBatch.DrawString(megaFont, line2, pos, new Color(Color.White, (byte)200));
                }
            }
            
            // The GUI, clock, plates and game-over animation come last, so they sit over the world
            // and the particles.
            GUI.draw(spriteBatch);

                DrawTimeLeft(spriteBatch);
                // Plates mark slots with no player: slots 0 and 1 on the upper row and 2 and 3 on
                // the lower, at the left and right.
                if (players[0] == null)
                    spriteBatch.Draw(playerPlates[0], new Vector2(128, 70), Color.White);
                if (players[1] == null)
                    spriteBatch.Draw(playerPlates[1], new Vector2(934, 70), Color.White);
                if (players[2] == null)
                    spriteBatch.Draw(playerPlates[2], new Vector2(128, 368), Color.White);
                if (players[3] == null)
                    spriteBatch.Draw(playerPlates[3], new Vector2(934, 368), Color.White);

                _GameOver.draw(spriteBatch);
            spriteBatch.End();

            // During transitions the whole frame is faded toward black by the screen's transition
            // alpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            
        }

        /// <summary>
        /// Draws the clock at both sides of the screen as minutes:seconds, and as a red 0:00 at
        /// zero or below. For example, 125 seconds gives 2 and 5, padded to 2:05.
        /// </summary>
        private void DrawTimeLeft(SpriteBatch spriteBatch)
        {
            if (timeLeft <= 0)
            {
                spriteBatch.DrawString(gameFont, "0:00", new Vector2(223, 345), Color.Red);
                spriteBatch.DrawString(gameFont, "0:00", new Vector2(1024, 345), Color.Red);
            }
            else
            {
                string time = "";
                time += (timeLeft / 60) + ":";

                int left = timeLeft % 60;
                if (left < 10)
                {
                    string s = "" + left;
                    // Adding the int 0 to the string gives "0" followed by the digit, so 5 becomes
                    // "05".
                    time += 0 + s;
                }
                else
                {
                    time += left;
                }
                // In the last ten seconds, timeLeft 1 to 10, the clock turns red and blinks off
                // while msCount is between 32 and 50 or between 64 and 82, which makes two short
                // gaps just after each tick.
                if (left <= 10 && timeLeft < 60)
                {
                    if (!(msCount > 32 && msCount < 50) && !(msCount > 64 && msCount < 82))
                    {
                        spriteBatch.DrawString(gameFont, time, new Vector2(223, 345), Color.Red);
                        spriteBatch.DrawString(gameFont, time, new Vector2(1024, 345), Color.Red);
                    }

                    // lastSecond is compared here before it is updated below, so the tick sound
                    // plays once per new second, on the first draw that shows it.
                    if (lastSecond != left && timeLeft >= 0)
                    {
                        SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("clockTick");
                    }
                }
                else
                {
                    spriteBatch.DrawString(gameFont, time, new Vector2(223, 345), Color.White);
                    spriteBatch.DrawString(gameFont, time, new Vector2(1024, 345), Color.White);
                }
                lastSecond = left;
            }
        }

        #endregion

        #region Build The Level

        /// <summary>
        /// Creates the 576 by 576 world with a camera at the world's starting position and attaches
        /// a collision handler that gets both the world and this screen. It then adds the four
        /// corner blocks at (-3,-5), (517,-5), (517,517) and (-3,517).
        /// </summary>
        private void setUpGameWorld()
        {
            //create the camera
            Camera cam = new Camera(new Vector2(GameWorld.WorldStartingPositionX, GameWorld.WorldStartingPositionY), 576, 576);

            //create the world
            world = new GameWorld(576, 576, cam, ScreenManager.Game, this);

            //create the collision handling
            CollisionHandler handler = new CollisionHandler(world, this);
            world.physics.setCollisionHandler(handler);

            //get the corners
            Texture2D topLeftTex = content.Load<Texture2D>("CornerBlocks\\topLeft");
            Corner topLeft = new Corner(topLeftTex, new Vector2(-3, -5), CORNER_POLY_CORNER.TopLeft);
            world.addObject(topLeft);

            Texture2D topRightTex = content.Load<Texture2D>("CornerBlocks\\topRight");
            Corner topRight = new Corner(topRightTex, new Vector2(517, -5), CORNER_POLY_CORNER.TopRight);
            world.addObject(topRight);

            Texture2D bottomRightTex = content.Load<Texture2D>("CornerBlocks\\bottomRight");
            Corner bottomRight = new Corner(bottomRightTex, new Vector2(517, 517), CORNER_POLY_CORNER.BottomRight);
            world.addObject(bottomRight);

            Texture2D bottomLeftTex = content.Load<Texture2D>("CornerBlocks\\bottomLeft");
            Corner bottomLeft = new Corner(bottomLeftTex, new Vector2(-3, 517), CORNER_POLY_CORNER.BottomLeft);
            world.addObject(bottomLeft);
        }

        /// <summary>
        /// Builds the player, paddle and ball for one spot and stores the player in
        /// players[SpotNumber]. horriz is true for spots 2 and 3 and is passed to Paddle together
        /// with its opposite. Empty or unknown choices create nothing and mark that side for a
        /// wall.
        /// </summary>
        private void initPlayer(Spot s)
        {
            Player player = null;
            Paddle paddle = null;
            Ball ball = null;
            bool horriz = s.SpotNumber >= 2;
            switch (s.choice)
            {

                case Player_Choice.Humman:
                    player = new Player((PlayerIndex)s.SpotNumber);
                    player.myControler = s.control;
                    player.Gamer = s.gamer;
                    paddle = new Paddle(paddleTextures[s.SpotNumber], paddleStarts[s.SpotNumber], player, horriz, !horriz);

                    break;
                case Player_Choice.EasyAI:
                    player = new EasyMode((PlayerIndex)s.SpotNumber);
                    paddle = new Paddle(paddleTextures[s.SpotNumber], paddleStarts[s.SpotNumber], player, horriz, !horriz);

                    break;
                case Player_Choice.MediumAI:
                    player = new MediumMode((PlayerIndex)s.SpotNumber);
                    paddle = new Paddle(paddleTextures[s.SpotNumber], paddleStarts[s.SpotNumber], player, horriz, !horriz);

                    break;
                case Player_Choice.HardAI:
                    player = new HardMode((PlayerIndex)s.SpotNumber);
                    paddle = new Paddle(paddleTextures[s.SpotNumber], paddleStarts[s.SpotNumber], player, horriz, !horriz);

                    break;
                case Player_Choice.Networked:
                    // Networked players are built from the NetworkGamer's id and gamertag.
                    // myPlayer is then set to the spot, so their side and brick colour follow the
                    // slot.
                    NetworkGamer g = (NetworkGamer)s.gamer;

                    player = new Player((int)g.Id, g.Gamertag);
                    player.Gamer = g;
                    paddle = new Paddle(paddleTextures[s.SpotNumber], paddleStarts[s.SpotNumber], player, horriz, !horriz);
                    player.myPlayer = (PlayerIndex)s.SpotNumber;
                    break;
                case Player_Choice.None:
                    buildWall[s.SpotNumber] = true;
                    break;
                default:
                    buildWall[s.SpotNumber] = true;
                    break;
            }

            

            // In LifeBaddle each player first gets 1 life; LoadContent and createPlayers later
            // raise it to 3.
            if (player != null && Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
            {
                player.Lives = 1;
            }

            // Only spots that produced a player get here, because every case that leaves the
            // player null sets buildWall. The ball starts at Vector2.Zero and is queued on its
            // paddle.
            if (!buildWall[s.SpotNumber])
            {
                player.Paddle = paddle;
                ball = new Ball(ballTex, Vector2.Zero, ballTex.Width / 2, player);

                world.addObject(paddle);
                world.addObject(ball);
                paddle.addBall(ball);

                players[s.SpotNumber] = player;
            }
        }

        /// <summary>
        /// Builds a fixed layout without reading the spots. With 2, an EasyMode AI goes on the left
        /// and a human on the right, and the top and bottom are walled. With 4, AI goes on the
        /// left, top and bottom and a human on the right. Any other number walls all four sides.
        /// Each ball gets a speed of 75 pointing toward its owner's side.
        /// </summary>
        private void createPlayers(int num)
        {
            if (num == 2)
            {
                Texture2D blue = content.Load<Texture2D>("Paddles\\blue");
                Texture2D red = content.Load<Texture2D>("Paddles\\red");

                Player bluePlayer = new EasyMode(PlayerIndex.One);
                Player redPlayer = new Player(PlayerIndex.Two);

                Paddle bluePaddle = new Paddle(blue, new Vector2(16, 237), bluePlayer, false, true);
                Paddle redPaddle = new Paddle(red, new Vector2(540, 237), redPlayer, false, true);

                bluePlayer.Paddle = bluePaddle;
                redPlayer.Paddle = redPaddle;

                world.addObject(bluePaddle);
                world.addObject(redPaddle);

                players[0] = bluePlayer;
                players[1] = redPlayer;

                twoPlayer = true;

                Texture2D ballTex = content.Load<Texture2D>("ball3");
                Ball blueBall = new Ball(ballTex, new Vector2(50, 282), ballTex.Width / 2, bluePlayer);
                Ball redBall = new Ball(ballTex, new Vector2(526, 282), ballTex.Width / 2, redPlayer);

                blueBall.PhysicalInfo.Velocity = new Vector2(-75, 0);
                redBall.PhysicalInfo.Velocity = new Vector2(75, 0);

                world.addObject(blueBall);
                world.addObject(redBall);
                bluePaddle.addBall(blueBall);
                redPaddle.addBall(redBall);

                buildWall[2] = true;
                buildWall[3] = true;
            }
            else if (num == 4)
            {
                Texture2D blue = content.Load<Texture2D>("Paddles\\blue");
                Texture2D red = content.Load<Texture2D>("Paddles\\red");
                Texture2D yellow = content.Load<Texture2D>("Paddles\\Yellow");
                Texture2D green = content.Load<Texture2D>("Paddles\\Green");

                Player bluePlayer = new EasyMode(PlayerIndex.One);
                Player redPlayer = new Player(PlayerIndex.Two);
                Player yellowPlayer = new EasyMode(PlayerIndex.Three);
                Player greenPlayer = new EasyMode(PlayerIndex.Four);


                Paddle bluePaddle = new Paddle(blue, new Vector2(16, 238), bluePlayer, false, true);
                Paddle redPaddle = new Paddle(red, new Vector2(540, 238), redPlayer, false, true);
                Paddle yellowPaddle = new Paddle(yellow, new Vector2(238, 16), yellowPlayer, true, false);
                Paddle greenPaddle = new Paddle(green, new Vector2(238, 540), greenPlayer, true, false);

                players[0] = bluePlayer;
                players[1] = redPlayer;
                players[2] = yellowPlayer;
                players[3] = greenPlayer;

                twoPlayer = false;

                bluePlayer.Paddle = bluePaddle;
                redPlayer.Paddle = redPaddle;
                yellowPlayer.Paddle = yellowPaddle;
                greenPlayer.Paddle = greenPaddle;

                world.addObject(bluePaddle);
                world.addObject(redPaddle);
                world.addObject(yellowPaddle);
                world.addObject(greenPaddle);

                Texture2D ballTex = content.Load<Texture2D>("ball3");
                Ball blueBall = new Ball(ballTex, new Vector2(50, 280), ballTex.Width / 2, bluePlayer);
                Ball redBall = new Ball(ballTex, new Vector2(526, 280), ballTex.Width / 2, redPlayer);
                Ball yellowBall = new Ball(ballTex, new Vector2(280, 50), ballTex.Width / 2, yellowPlayer);
                Ball greenBall = new Ball(ballTex, new Vector2(280, 526), ballTex.Width / 2, greenPlayer);

                blueBall.PhysicalInfo.Velocity = new Vector2(-75, 0);
                redBall.PhysicalInfo.Velocity = new Vector2(75, 0);
                yellowBall.PhysicalInfo.Velocity = new Vector2(0, -75);
                greenBall.PhysicalInfo.Velocity = new Vector2(0, 75);

                world.addObject(blueBall);
                world.addObject(redBall);
                world.addObject(yellowBall);
                world.addObject(greenBall);

                bluePaddle.addBall(blueBall);
                redPaddle.addBall(redBall);
                yellowPaddle.addBall(yellowBall);
                greenPaddle.addBall(greenBall);
            }

            else
            {
                buildWall[0] = true;
                buildWall[1] = true;
                buildWall[2] = true;
                buildWall[3] = true;
            }

            // LifeBaddle lives and life bars are set up here in the same way as in LoadContent.
            foreach (Player p in players)
            {
                if (p != null)
                {
                    if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                    {
                        p.Lives = 3;
                    }
                }
            }

            if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
            {
                setUpLifeBars();
            }
        }

        /// <summary>
        /// Advances each side whose buildWall flag is set, in the order left, right, top, bottom. A
        /// side's flag stays set until its wall completes.
        /// </summary>
        private void wallBuildUpdate(GameTime time)
        {
            if (buildWall[0])
            {//then the left wall should still be building
                buildLeftWall(time);
            }
            if (buildWall[1])
            {//then the right wall should still be building
                buildRightWall(time);
            }
            if (buildWall[2])
            {
                buildTopWall(time);
            }
            if (buildWall[3])
            {
                buildBottomWall(time);
            }
        }

        /// <summary>
        /// Animates the right wall over about two seconds. The first call creates seven pieces just
        /// outside the edge at x 581. Each call adds the frame time and slides one group left at
        /// 101 units per second: the end pair until 400 ms, then the next pair until 800, the inner
        /// pair until 1200 and the centre until 1600. In 400 ms a piece moves 40.4, from 581 to
        /// about 540.6, beside the whole wall's x of 540.
        /// </summary>
        private void buildRightWall(GameTime time)
        {
            // This check comes before time is added, so the pieces exist before the move code
            // below reads them.
            if (buildTime[1] == 0)
            {
                Texture2D smallTex = content.Load<Texture2D>("Walls\\Right\\Small");
                Texture2D bigTex = content.Load<Texture2D>("Walls\\Right\\Center");

                // Slot 7 can hold a whole-wall object; it is taken out of the world before the
                // pieces take over the slots.
                if (wallObjects[7] != null)
                {
                    world.removeObject(wallObjects[7]);
                    wallObjects[7] = null;
                }

                // Piece y positions pair up from the ends inward: 59 and 467, then 109 and 418,
                // then 159 and 368, with the larger centre piece at 209.
                Square blockOne = new Square(smallTex, new Vector2(581, 59), 1, true);
                Square blockTwo = new Square(smallTex, new Vector2(581, 467), 1, true);

                Square blockOthr = new Square(smallTex, new Vector2(581, 109), 1, true);
                Square blockOthrb = new Square(smallTex, new Vector2(581, 418), 1, true);

                Square blockOthrc = new Square(smallTex, new Vector2(581, 159), 1, true);
                Square blockOthrbc = new Square(smallTex, new Vector2(581, 368), 1, true);

                Square blockThr = new Square(bigTex, new Vector2(581, 209), 1, true);

                wallObjects[7] = blockOne;
                wallObjects[8] = blockTwo;

                wallObjects[9] = blockOthr;
                wallObjects[10] = blockOthrb;

                wallObjects[11] = blockOthrc;
                wallObjects[12] = blockOthrbc;

                wallObjects[13] = blockThr;

                world.addObject(blockOne);
                world.addObject(blockTwo);

                world.addObject(blockOthr);
                world.addObject(blockOthrb);

                world.addObject(blockOthrc);
                world.addObject(blockOthrbc);

                world.addObject(blockThr);

            }
            else if (buildTime[1] == 2000)
            {
                // The swap runs on the frame when the gathered time equals exactly 2000. The seven
                // pieces are replaced by one whole wall in slot 7 and the flag is cleared. In
                // LifeBaddle the end check then runs and this side's player leaves dyingPlayers.
                Texture2D wholeTex = content.Load<Texture2D>("Walls\\Right\\Whole");
                Square whole = new Square(wholeTex, new Vector2(540, 59), 1, true);
                world.addObject(whole);
                int start = 7;

                for (int i = start, j = start; i < start + 7; i++, j++)
                {
                    world.removeObject(wallObjects[i]);
                    wallObjects[i] = null;
                }

                wallObjects[start] = whole;

                buildWall[1] = false;

                if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                {
                    lifeBaddleEndCheck();
                    dyingPlayers.Remove(players[1]);
                }
            }
            // Time is added after the create or swap step, so the first frame of a build both
            // creates and moves the end pieces.
            buildTime[1] += time.ElapsedGameTime.Milliseconds;

            // The direction is given per second; dividing by 1000 and multiplying by the frame's
            // milliseconds gives the step, about 1.6 units left on a 16 ms frame.
            Vector2 dir = new Vector2(-101, 0);
            dir = dir / 1000 * time.ElapsedGameTime.Milliseconds;
            // Only one group moves at a time; after 1600 ms nothing moves until the swap.
            if (buildTime[1] <= 400)
            {
                wallObjects[7].moveBy(dir);
                wallObjects[8].moveBy(dir);
            }
            else if (buildTime[1] > 400 && buildTime[1] <= 800)
            {
                wallObjects[9].moveBy(dir);
                wallObjects[10].moveBy(dir);
            }
            else if (buildTime[1] > 800 && buildTime[1] <= 1200)
            {
                wallObjects[11].moveBy(dir);
                wallObjects[12].moveBy(dir);
            }
            else if (buildTime[1] > 1200 && buildTime[1] <= 1600)
            {
                wallObjects[13].moveBy(dir);
            }
        }

        /// <summary>
        /// Same scheme as the right wall, mirrored: slots 0-6, pieces start at x -39 and move right
        /// at 101 units per second, and the whole wall sits at x 1.
        /// </summary>
        private void buildLeftWall(GameTime time)
        {
            if (buildTime[0] == 0)
            {//then we need to first draw the ends
                Texture2D smallTex = content.Load<Texture2D>("Walls\\Left\\Small");
                Texture2D bigTex = content.Load<Texture2D>("Walls\\Left\\Center");

                if (wallObjects[0] != null)
                {
                    world.removeObject(wallObjects[0]);
                    wallObjects[0] = null;
                }

                Square blockOne = new Square(smallTex, new Vector2(-39, 59), 1, true);
                Square blockTwo = new Square(smallTex, new Vector2(-39, 467), 1, true);

                Square blockOthr = new Square(smallTex, new Vector2(-39, 109), 1, true);
                Square blockOthrb = new Square(smallTex, new Vector2(-39, 418), 1, true);

                Square blockOthrc = new Square(smallTex, new Vector2(-39, 159), 1, true);
                Square blockOthrbc = new Square(smallTex, new Vector2(-39, 368), 1, true);

                Square blockThr = new Square(bigTex, new Vector2(-39, 209), 1, true);

                wallObjects[0] = blockOne;
                wallObjects[1] = blockTwo;

                wallObjects[2] = blockOthr;
                wallObjects[3] = blockOthrb;

                wallObjects[4] = blockOthrc;
                wallObjects[5] = blockOthrbc;

                wallObjects[6] = blockThr;

                world.addObject(blockOne);
                world.addObject(blockTwo);

                world.addObject(blockOthr);
                world.addObject(blockOthrb);

                world.addObject(blockOthrc);
                world.addObject(blockOthrbc);

                world.addObject(blockThr);

            }
            else if (buildTime[0] == 2000)
            {
                Texture2D wholeTex = content.Load<Texture2D>("Walls\\Left\\Whole");
                Square whole = new Square(wholeTex, new Vector2(0 + 1, 59), 1, true);
                world.addObject(whole); 
                int start = 0;

                for (int i = start, j = start; i < start + 7; i++ , j++)
                {
                    world.removeObject(wallObjects[i]);
                    wallObjects[i] = null;
                }

                wallObjects[start] = whole;

                buildWall[0] = false;

                if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                {
                    lifeBaddleEndCheck();

                    dyingPlayers.Remove(players[0]);
                }
            }
            // Time is added after the create or swap step, as on the other sides.
            buildTime[0] += time.ElapsedGameTime.Milliseconds;

            Vector2 dir = new Vector2(101, 0);
            dir = dir / 1000 * time.ElapsedGameTime.Milliseconds;
            if (buildTime[0] <= 400)
            {
                wallObjects[0].moveBy(dir);
                wallObjects[1].moveBy(dir);
            }
            else if (buildTime[0] > 400 && buildTime[0] <= 800)
            {
                wallObjects[2].moveBy(dir);
                wallObjects[3].moveBy(dir);
            }
            else if (buildTime[0] > 800 && buildTime[0] <= 1200)
            {
                wallObjects[4].moveBy(dir);
                wallObjects[5].moveBy(dir);
            }
            else if (buildTime[0] > 1200 && buildTime[0] <= 1600)
            {
                wallObjects[6].moveBy(dir);
            }
        }

        /// <summary>
        /// Same scheme turned sideways: slots 14-20, pieces start at y -39 and move down, and the
        /// whole wall sits at y 1. The x pairs are 59 and 467, 109 and 417, 159 and 367, with the
        /// centre at 209.
        /// </summary>
        private void buildTopWall(GameTime time)
        {
            if (buildTime[2] == 0)
            {
                Texture2D smallTex = content.Load<Texture2D>("Walls\\Top\\Small");
                Texture2D bigTex = content.Load<Texture2D>("Walls\\Top\\Center");

                if (wallObjects[14] != null)
                {
                    world.removeObject(wallObjects[14]);
                    wallObjects[14] = null;
                }

                Square blockOne = new Square(smallTex, new Vector2(59,-39), 1, true);
                Square blockTwo = new Square(smallTex, new Vector2(467, -39), 1, true);

                Square blockOthr = new Square(smallTex, new Vector2(109, -39), 1, true);
                Square blockOthrb = new Square(smallTex, new Vector2(417, -39), 1, true);

                Square blockOthrc = new Square(smallTex, new Vector2(159, -39), 1, true);
                Square blockOthrbc = new Square(smallTex, new Vector2(367, -39), 1, true);

                Square blockThr = new Square(bigTex, new Vector2(209, -39), 1, true);

                wallObjects[14] = blockOne;
                wallObjects[15] = blockTwo;

                wallObjects[16] = blockOthr;
                wallObjects[17] = blockOthrb;

                wallObjects[18] = blockOthrc;
                wallObjects[19] = blockOthrbc;

                wallObjects[20] = blockThr;

                world.addObject(blockOne);
                world.addObject(blockTwo);

                world.addObject(blockOthr);
                world.addObject(blockOthrb);

                world.addObject(blockOthrc);
                world.addObject(blockOthrbc);

                world.addObject(blockThr);

            }
            else if (buildTime[2] == 2000)
            {
                Texture2D wholeTex = content.Load<Texture2D>("Walls\\Top\\Whole");
                Square whole = new Square(wholeTex, new Vector2(59, 1), 1, true);
                world.addObject(whole);
                int start = 14;

                for (int i = start, j = start; i < start + 7; i++, j++)
                {
                    world.removeObject(wallObjects[i]);
                    wallObjects[i] = null;
                }

                wallObjects[start] = whole;

                buildWall[2] = false;

                if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                {
                    // Here the player leaves dyingPlayers before the end check runs; the check
                    // does not read that list, so the order has no effect on it.
                    dyingPlayers.Remove(players[2]);
                    lifeBaddleEndCheck();
                }
            }
            buildTime[2] += time.ElapsedGameTime.Milliseconds;

            Vector2 dir = new Vector2(0, 101);
            dir = dir / 1000 * time.ElapsedGameTime.Milliseconds;
            if (buildTime[2] <= 400)
            {
                wallObjects[14].moveBy(dir);
                wallObjects[15].moveBy(dir);
            }
            else if (buildTime[2] > 400 && buildTime[2] <= 800)
            {
                wallObjects[16].moveBy(dir);
                wallObjects[17].moveBy(dir);
            }
            else if (buildTime[2] > 800 && buildTime[2] <= 1200)
            {
                wallObjects[18].moveBy(dir);
                wallObjects[19].moveBy(dir);
            }
            else if (buildTime[2] > 1200 && buildTime[2] <= 1600)
            {
                wallObjects[20].moveBy(dir);
            }
        }

        /// <summary>
        /// Same scheme as the top wall, mirrored: slots 21-27, pieces start at y 581 and move up,
        /// and the whole wall sits at y 540.
        /// </summary>
        private void buildBottomWall(GameTime time)
        {
            if (buildTime[3] == 0)
            {
                Texture2D smallTex = content.Load<Texture2D>("Walls\\Bottom\\Small");
                Texture2D bigTex = content.Load<Texture2D>("Walls\\Bottom\\Center");

                if (wallObjects[21] != null)
                {
                    world.removeObject(wallObjects[21]);
                    wallObjects[21] = null;
                }

                Square blockOne = new Square(smallTex, new Vector2(59, 581), 1, true);
                Square blockTwo = new Square(smallTex, new Vector2(467, 581), 1, true);

                Square blockOthr = new Square(smallTex, new Vector2(109, 581), 1, true);
                Square blockOthrb = new Square(smallTex, new Vector2(417, 581), 1, true);

                Square blockOthrc = new Square(smallTex, new Vector2(159, 581), 1, true);
                Square blockOthrbc = new Square(smallTex, new Vector2(367, 581), 1, true);

                Square blockThr = new Square(bigTex, new Vector2(209, 581), 1, true);

                wallObjects[21] = blockOne;
                wallObjects[22] = blockTwo;

                wallObjects[23] = blockOthr;
                wallObjects[24] = blockOthrb;

                wallObjects[25] = blockOthrc;
                wallObjects[26] = blockOthrbc;

                wallObjects[27] = blockThr;

                world.addObject(blockOne);
                world.addObject(blockTwo);

                world.addObject(blockOthr);
                world.addObject(blockOthrb);

                world.addObject(blockOthrc);
                world.addObject(blockOthrbc);

                world.addObject(blockThr);

            }
            else if (buildTime[3] == 2000)
            {
                Texture2D wholeTex = content.Load<Texture2D>("Walls\\Bottom\\Whole");
                Square whole = new Square(wholeTex, new Vector2(59, 540), 1, true);
                world.addObject(whole);
                int start = 21;

                for (int i = start, j = start; i < start + 7; i++, j++)
                {
                    world.removeObject(wallObjects[i]);
                    wallObjects[i] = null;
                }

                wallObjects[start] = whole;

                buildWall[3] = false;
                if (Pongout.Instance.GameSettings.GameMode == Game_Mode.LifeBaddle)
                {
                    lifeBaddleEndCheck();

                    dyingPlayers.Remove(players[3]);
                }
            }
            buildTime[3] += time.ElapsedGameTime.Milliseconds;

            // Negative y moves the pieces up into the play area, about 1.6 units on a 16 ms frame.
            Vector2 dir = new Vector2(0, -101);
            dir = dir / 1000 * time.ElapsedGameTime.Milliseconds;
            if (buildTime[3] <= 400)
            {
                wallObjects[21].moveBy(dir);
                wallObjects[22].moveBy(dir);
            }
            else if (buildTime[3] > 400 && buildTime[3] <= 800)
            {
                wallObjects[23].moveBy(dir);
                wallObjects[24].moveBy(dir);
            }
            else if (buildTime[3] > 800 && buildTime[3] <= 1200)
            {
                wallObjects[25].moveBy(dir);
                wallObjects[26].moveBy(dir);
            }
            else if (buildTime[3] > 1200 && buildTime[3] <= 1600)
            {
                wallObjects[27].moveBy(dir);
            }
        }

        #endregion

        #region Particles and Explosions

        /// <summary>
        /// Emits the smoke particles to the smoke screen
        /// </summary>
        /// <param name="point">Where they were emitted</param>
        /// <param name="c">What color the player was.</param>
        public void emitUpSmokeParticles(Vector2 point, Color c)
        {
            upSmokeScreen.AddParticles(point, c);
        }

        public void emitDownSmokeParticles(Vector2 point, Color c)
        {
            downSmokeScreen.AddParticles(point, c);
        }

        public void emitLeftSmokeParticles(Vector2 point, Color c)
        {
            leftSmokeScreen.AddParticles(point, c);
        }

        public void emitRightSmokeParticles(Vector2 point, Color c)
        {
            rightSmokeScreen.AddParticles(point, c);
        }

        /// <summary>
        /// Ball trail particles take the colour that the caller passes in.
        /// </summary>
        public void emitBallParticles(Vector2 point, Color c)
        {
            ballParticles.AddParticles(point, c);
        }

        public void emitLifeBarHitParticles(Vector2 point)
        {
            lifeHitSystem.AddParticles(point);
        }
        /// <summary>
        /// emit the brick particles for the brick that was hit, according to the owner of that brick
        /// </summary>
        /// <param name="point">The topleft point of the brick that was hit</param>
        /// <param name="owner">The owner of the brcik</param>
        public void brickKilled(Vector2 point, Player owner)
        {
            // The colour follows the owner's pad index: One is cyan, Two red, Three yellow and
            // Four light green; any other index keeps white.
            Color c = Color.White;
            if (owner.myPlayer == PlayerIndex.One)
            {
                c = Color.Cyan;
            }
            else if (owner.myPlayer == PlayerIndex.Two)
            {
                c = Color.Red;
            }
            else if (owner.myPlayer == PlayerIndex.Three)
            {
                c = Color.Yellow;
            }
            else if (owner.myPlayer == PlayerIndex.Four)
            {
                c = Color.LightGreen;
            }
            brickParticles.AddParticles(point, c);
        }

        #endregion

        #region Player Death

        /// <summary>
        /// Sets a player to dead
        /// </summary>
        /// <param name="killed">The player to die</param>
        /// <param name="killer">The player who killed this one</param>
        public void killPlayer(Player killed, Player killer)
        {
            // The killed player's queued balls are hidden and made non-collidable while the paddle
            // drifts away; playerDead later hands them to other players.
            foreach (Ball b in killed.Paddle.BallQueue)
            {
                b.Visible = false;
                b.PhysicalInfo.Collideable = false;
            }
            killed.Dead = true;
            // Marks the paddle still; movePlayerOffScreen then moves it by setting its Position
            // directly.
            killed.Paddle.PhysicalInfo.Still = true;

            // With four players, the first one eliminated scores -4 and the third -2.
            killed.score = (-1) * outOrder;
            outOrder--;

            // Adding the player here makes Update slide its paddle off screen each frame.
            dyingPlayers.Add(killed);
        }

        /// <summary>
        /// Runs once the paddle is off screen. It turns off the paddle's collisions, removes its
        /// power, hands its queued balls and every world ball it owns to world.giveToLeastBalls,
        /// clears the queue, starts the wall build on its side and takes the paddle out of the
        /// world. The side comes from myPlayer: One walls the left, Two the right, Three the top
        /// and Four the bottom.
        /// </summary>
        private void playerDead(Player toDie)
        {
            toDie.Paddle.PhysicalInfo.Collideable = false;
            toDie.removeActivePaddlePower();

            foreach (Ball ball in toDie.Paddle.BallQueue)
            {
                world.giveToLeastBalls(ball);
            }

            foreach (Ball ball in world.Balls)
            {
                if (ball.Owner != null)
                {
                    if (ball.Owner.myPlayer == toDie.myPlayer)
                    {
                        world.giveToLeastBalls(ball);
                    }
                }
            }
            toDie.Paddle.BallQueue.Clear();

            buildWall[(int)toDie.myPlayer] = true;
            world.removeObject(toDie.Paddle);
        }

        /// <summary>
        /// Slides an eliminated paddle and its queued balls straight out through its own side at
        /// 0.01 units per ms, 10 per second. It calls playerDead once the paddle is 10 units past
        /// the edge: for One the stop point is -10 minus the paddle width, so the paddle is fully
        /// outside; Two and Four use 586, the world size of 576 plus 10.
        /// </summary>
        private void movePlayerOffScreen(Player toMove, GameTime time)
        {
            Vector2 dir = Vector2.Zero;
            float stopPoint = 287 + 0;
            Paddle paddle = toMove.Paddle;
            switch (toMove.myPlayer)
            {
                case PlayerIndex.One:
                    dir = new Vector2(-1, 0);
                    stopPoint = (-10.0f) - paddle.Width;

                    paddle.Position += dir * (.01f * time.ElapsedGameTime.Milliseconds);
                    moveBallList(dir, 10, time, paddle.BallQueue);

                    if (paddle.X < stopPoint)
                    {
                        playerDead(toMove);
                    }
                    break;
                case PlayerIndex.Two:
                    dir = new Vector2(1, 0);
                    stopPoint = 576 + 10;

                    paddle.Position += dir * (.01f * time.ElapsedGameTime.Milliseconds);
                    moveBallList(dir, 10, time, paddle.BallQueue);

                    if (paddle.X > stopPoint)
                    {
                        playerDead(toMove);
                    }
                    break;
                case PlayerIndex.Three:
                    dir = new Vector2(0, -1);
                    stopPoint = (-10.0f) - paddle.Height;

                    paddle.Position += dir * (.01f * time.ElapsedGameTime.Milliseconds);
                    moveBallList(dir, 10, time, paddle.BallQueue);

                    if (paddle.Y < stopPoint)
                    {
                        playerDead(toMove);
                    }
                    break;
                case PlayerIndex.Four:
                    dir = new Vector2(0, 1);
                    stopPoint = 576 + 10;

                    paddle.Position += dir * (.01f * time.ElapsedGameTime.Milliseconds);
                    moveBallList(dir, 10, time, paddle.BallQueue);

                    if (paddle.Y > stopPoint)
                    {
                        playerDead(toMove);
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Moves each ball by dir times the speed per second; with a speed of 10 and a 16 ms frame
        /// that is 0.16 units, the same rate as the paddle above.
        /// </summary>
        private void moveBallList(Vector2 dir, float speed, GameTime time, List<Ball> objs)
        {
            foreach (Ball t in objs)
            {
                t.Position += dir * ((speed / 1000f) * time.ElapsedGameTime.Milliseconds);
            }
        }

        #endregion
        
        #region lifeBar


        /// <summary>
        /// Adds one LifeBar to the world for each existing player, with two cannon textures named
        /// for that side and the first and last bar names. Players One and Two use the vertical bar
        /// set, Three and Four the horizontal one.
        /// </summary>
        private void setUpLifeBars()
        {
            foreach (Player p in players)
            {
                if (p != null)
                {
                    Texture2D cannon1 = null;
                    Texture2D cannon2 = null;
                    string barStart = "";
                    string barEnd = "";

                    switch (p.myPlayer)
                    {

                        case PlayerIndex.One:
                            cannon1 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorld");
                            cannon2 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorlu");

                            barStart = "vertbar1b";
                            barEnd = "vertbar6b";
                            break;

                        case PlayerIndex.Two:
                            cannon1 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorrd");
                            cannon2 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorru");

                            barStart = "vertbar1b";
                            barEnd = "vertbar6b";
                            break;

                        case PlayerIndex.Three:
                            cannon1 = content.Load<Texture2D>("LifeBar\\Cannons\\projectortr");
                            cannon2 = content.Load<Texture2D>("LifeBar\\Cannons\\projectortl");

                            barStart = "horizbar1b";
                            barEnd = "horizbar6b";
                            break;

                        case PlayerIndex.Four:
                            cannon1 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorbr");
                            cannon2 = content.Load<Texture2D>("LifeBar\\Cannons\\projectorbl");

                            barStart = "horizbar1b";
                            barEnd = "horizbar6b";
                            break;

                        default:
                            break;
                    }

                    LifeBar bar = new LifeBar(cannon1, cannon2, barStart, barEnd,p);
                    world.addObject(bar);
                }
            }
        }

        /// <summary>
        /// Cuts the clock to three seconds once at most one player is alive and no wall is still
        /// building. The wall builders call it after clearing their own flag, so the wall that just
        /// finished does not count. For example, with three players dead and the last wall done,
        /// playersLeft is 1 and a timeLeft of 80 becomes 3.
        /// </summary>
        private void lifeBaddleEndCheck()
        {

            int playersLeft = 0;


            foreach (Player p in players)
            {
                if (p != null && !p.Dead)
                {
                    playersLeft++;
                }
            }

            bool extraWallsLeft = false;

            // extraWallsLeft becomes true at the first side still building and then stays true.
            foreach (bool b in buildWall)
            {
                if(!extraWallsLeft)
                    extraWallsLeft = b;
            }


            if (playersLeft <= 1 && !extraWallsLeft)
            {
                // This only shortens the clock; a value already below 3 is left alone, and msCount
                // restarts so a full second passes before the next tick.
                if (timeLeft >= 3)
                {
                    timeLeft = 3;
                    msCount = 0;
                }
            }
        }

        #endregion
    }
}
