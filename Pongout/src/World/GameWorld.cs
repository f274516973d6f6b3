/*
 * Runs one arena of the game: it owns the balls, paddles and all other objects, steps them each
 * frame and passes them to the physics and render managers. Update reads local or networked input
 * into each paddle, syncs networked paddle positions, advances the balls, scores any ball that
 * leaves the arena, runs the physics pass, and only then applies queued removals. addObject and
 * removeObject keep three object lists, a 14 by 14 brick map and a count of breakable blocks in
 * step with each other. State is shared through the singletons Pongout.Instance and
 * NetworkManager.Instance, and the constructor registers this world on Pongout.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Pongout.Input;
using Pongout.Networking;
using Pongout.Networking.Messages;
using Pongout.Networking.TagData;
using Pongout.Objects;
using Pongout.Rendering;
using Pongout.Physics;
using Pongout.Sound;
using Pongout.Objects.Obstacles;
using Pongout.AI;
using PongoutData;
using Pongout.Screens;
using Pongout.Util;

namespace Pongout.World
{
    public class GameWorld : GameComponent
    {
        #region Constants
        public const int WorldStartingPositionX = 352;
        public const int WorldStartingPositionY = 72;
        #endregion


        #region Properties
        public AIManager AIManager
        {
            get
            {
                return m_AIManager;
            }
        }
        public GameplayScreen Screen
        {
            get { return myScreen; }
        }
        public Camera Camera
        {
            get { return myCam; }
        }
        public int BallCount
        {
            get { return myBalls.Count; }
        }
        /// <summary>
        /// Counts only breakable blocks: plain Square, Triangle and Circle bricks that are not
        /// invun and have no BaddleBlock, plus PaddlePowerBlocks that are not Invunerable.
        /// addObject raises it and removeObject lowers it.
        /// </summary>
        public int BrickCount
        {
            get { return brickCount; }
        }
        /// <summary>
        /// These getters hand out the live lists, so anything added or removed through them
        /// bypasses the brick map and brick count that addObject and removeObject maintain.
        /// </summary>
        public List<Ball> Balls
        {
            get { return myBalls; }
        }
        public List<Paddle> Paddles
        {
            get { return myPaddles; }
        }
        public List<BaseObject> OtherObjects
        {
            get { return myObjects; }
        }
        /// <summary>
        /// Objects put here are removed at the end of Update, after the physics pass. Callers that
        /// run while the ball, paddle or object lists are being iterated must queue removals here
        /// instead of calling removeObject.
        /// </summary>
        public List<BaseObject> RemoveList
        {
            get { return removeList; }
        }
        public Brick_Map_Type[,] BrickMap
        {
            get
            {
                return _BrickMap;
            }
        }
        /// <summary>
        /// Recomputed on every Update from the paddles still in play. It is null until the first
        /// Update that finds at least one paddle.
        /// </summary>
        public Player WinningPlayer
        {
            get
            {
                return _WinningPlayer;
            }
        }
        #endregion


        #region Vars
        public Camera myCam;
        private List<BaseObject> myObjects;
        private List<Ball> myBalls;
        private List<Paddle> myPaddles;
        //read only for now
        private float width, height;
        private WorldProperties myProperties;
        private RenderManager renderer;
        public PhysicsManager physics;
        private int brickCount;
        public Player[] players = new Player[4];
        private List<BaseObject> removeList;
        private AIManager m_AIManager;
        private GameplayScreen myScreen;

        /// <summary>
        /// Milliseconds since ball trail particles were last emitted. Once it reaches trailTime
        /// (100 ms), every visible moving ball emits in the same frame and the timer resets.
        /// </summary>
        float ballTrailTimer = 0f;
        float trailTime = 100f;

        /// <summary>
        /// One cell per brick slot, indexed [column, row] from the arena origin at 64.
        /// addToBrickMap and removeFromBrickMap keep it in step with the objects in myObjects.
        /// </summary>
        Brick_Map_Type[,] _BrickMap;

        float TIME_BETWEEN_INPUT_SEND = 33f;
        /// <summary>
        /// Milliseconds since local input was last queued for sending. SendInputOverNetwork resets
        /// it whenever a local input state changes.
        /// </summary>
        float timeSinceInputSend = 0f;

        Player _WinningPlayer;
        #endregion


        public GameWorld(float width, float height, Camera cam, Game game, GameplayScreen screen)
            : base(game)
        {
            // Resets the global object id counter so the objects of this world are numbered from
            // zero again.
            Pongout.Instance.IdCounter = 0;

            _BrickMap = new Brick_Map_Type[14, 14];

            renderer = new RenderManager(game, screen.ScreenManager.SpriteBatch);
            this.width = width;
            this.height = height;
            myCam = cam;
            myObjects = new List<BaseObject>();
            removeList = new List<BaseObject>();
            myBalls = new List<Ball>();
            myPaddles = new List<Paddle>();
            myProperties = new WorldProperties();
            myProperties.Gravity = new Vector2(0);
            myProperties.Wind = new Vector2(0);
            // Physics works through this world, so it is created only after width, height and the
            // lists are set.
            physics = new PhysicsManager(this, 10);
            brickCount = 0;
            myScreen = screen;

            ballTrailTimer = 0f;
            
            m_AIManager = new AIManager();
            // Clearing the AI players stops AI entries from an earlier match carrying over into
            // this world.
            m_AIManager.AIPlayers.Clear();

            // Registers this instance as the current world, which is how other code reaches it
            // through Pongout.Instance.
            Pongout.Instance.GameWorld = this;
        }

         /// <summary>
         /// The order matters: input is sent first, then objects, AI, paddles and balls are updated
         /// and registered with physics. Physics runs next, and removals are applied last, so no
         /// list is changed while it is being iterated.
         /// </summary>
         public override void Update(GameTime gameTime)
        {
             base.Update(gameTime);

             timeSinceInputSend += gameTime.ElapsedGameTime.Milliseconds;

            float fElapsedTime = gameTime.ElapsedGameTime.Seconds / 1000f;
             
            SendInputOverNetwork(fElapsedTime);

            // Added once per frame, not once per ball, so all balls share a single trail check.
            ballTrailTimer += gameTime.ElapsedGameTime.Milliseconds;

            UpdateBaseObjects(gameTime);
            m_AIManager.Update(gameTime);
            
            // The leader starts as the first paddle's owner. UpdatePaddleInformation replaces it
            // only on a strictly higher score, so on a tie the earlier paddle keeps the lead. Once
            // every player is knocked out no paddle is left, and the last leader stays.
            if (myPaddles.Count > 0)
                _WinningPlayer = myPaddles[0].Owner;

            UpdatePaddleInformation(gameTime);

            // Each ball is advanced and checked for leaving the arena, may emit a trail particle,
            // and is then registered with physics for this frame.
            foreach (Ball b in myBalls)
            {
                //check for off the map lol
                b.update(gameTime);
                if (!(isInWorld(b)))
                {
                    // ballOut may hand the ball to another paddle, but it never removes it from
                    // myBalls directly, which would break this foreach. A ball that must go is
                    // queued on removeList.
                    ballOut(b);
                }


                if (ballTrailTimer >= trailTime)
                {
                    if (b.Visible)
                    {
                        if (b.PhysicalInfo.Velocity.LengthSquared() > 0)
                        {
                            // The particle position is the ball centre shifted by the camera's
                            // ScreenPosition, so the particle appears in screen space where the
                            // ball is drawn.
                            myScreen.emitBallParticles(b.poly.CenterPoint+myCam.ScreenPosition, b.Tint);
                        }
                    }
                }

                physics.addImportantObject(b);
            }
            // Reset after the loop, not inside it, so every ball sees the same elapsed value in a
            // frame where the trail fires.
            if (ballTrailTimer >= trailTime)
            {
                ballTrailTimer = 0;
            }
            // Every object must be registered before this call: UpdateBaseObjects adds the other
            // objects as boring, and the paddle and ball loops add paddles and balls as important.
            physics.update(gameTime, myProperties);
            foreach (BaseObject obj in removeList)
            {
                removeObject(obj);
            }
            RemoveList.Clear();
        }
        /// <summary>
        /// For each paddle it updates the leader, syncs its networked position, copies input from
        /// either a network input wrapper or the owner's local controller into the paddle's input
        /// fields, updates it, registers it with physics and moves it back if it has left the
        /// arena. When there is neither a wrapper nor a controller, the input fields keep the
        /// values they had from the previous frame.
        /// </summary>
        private void UpdatePaddleInformation(GameTime gameTime)
        {
            foreach (Paddle pad in myPaddles)
            {
                // The comparison is strict, so a tie leaves the earlier leader in place.
                if (pad.Owner.score > _WinningPlayer.score) _WinningPlayer = pad.Owner;

                NetworkManager networkManager = NetworkManager.Instance;

                InputWrapper wrapper = GetInputWrapper(pad, networkManager);

                // The sync runs before pad.update, so a remote paddle first takes the position
                // received from the network and then updates from there.
                SyncPaddle(pad, gameTime);

                if (wrapper != null)
                {
                    // A local gamer's own controller still releases the ball and cycles the
                    // paddle powers, as in local play.
                    if (pad.Owner.myControler != null)
                    {
                        pad.Owner.myControler.update();
                    }
                    pad.leftStick = wrapper.CurrentState.LeftJoy;
                    pad.rightStick = wrapper.CurrentState.RightJoy;

                    // JustPressed fires only on the frame a button goes down, so holding a
                    // shoulder or trigger does not repeat the action.
                    pad.leftTrigger = wrapper.JustPressed(Buttons.LeftShoulder) || wrapper.JustPressed(Buttons.LeftTrigger);
                    pad.rightTrigger = wrapper.JustPressed(Buttons.RightShoulder) || wrapper.JustPressed(Buttons.RightTrigger);

                    pad.AButton = wrapper.JustPressed(Buttons.A);
                    pad.XButton = wrapper.JustPressed(Buttons.X);
                    pad.YButton = wrapper.JustPressed(Buttons.Y);
                    pad.BButton = wrapper.JustPressed(Buttons.B);

                    // Advances the wrapper's state after it has been read, so JustPressed compares
                    // against this frame on the next call.
                    wrapper.Update();
                }
                else if (pad.Owner.myControler != null)
                {
                    pad.Owner.myControler.update();

                    pad.leftStick = pad.Owner.myControler.LeftStick;
                    pad.rightStick = pad.Owner.myControler.RightStick;

                    // The D-pad overrides the left stick with full deflection on each axis it is
                    // pressed on. Up is +1 on Y. When opposite directions are both held, the later
                    // check wins, so Right beats Left and Down beats Up.
                    if (pad.Owner.myControler.CurrentState.IsButtonDown(Buttons.DPadLeft))
                    {
                        pad.leftStick.X = -1;
                    }
                    if (pad.Owner.myControler.CurrentState.IsButtonDown(Buttons.DPadRight))
                    {
                        pad.leftStick.X = +1;
                    }
                    if (pad.Owner.myControler.CurrentState.IsButtonDown(Buttons.DPadUp))
                    {
                        pad.leftStick.Y = +1;
                    }
                    if (pad.Owner.myControler.CurrentState.IsButtonDown(Buttons.DPadDown))
                    {
                        pad.leftStick.Y = -1;
                    }

                    // firstPressed is used as an edge test here, matching JustPressed on the
                    // networked path.
                    pad.leftTrigger = (pad.Owner.myControler.firstPressed(Buttons.LeftShoulder) || pad.Owner.myControler.firstPressed(Buttons.LeftTrigger));
                    pad.rightTrigger = (pad.Owner.myControler.firstPressed(Buttons.RightShoulder) || pad.Owner.myControler.firstPressed(Buttons.RightTrigger));

                    pad.AButton = pad.Owner.myControler.firstPressed(Buttons.A);
                    pad.XButton = pad.Owner.myControler.firstPressed(Buttons.X);
                    pad.YButton = pad.Owner.myControler.firstPressed(Buttons.Y);
                    pad.BButton = pad.Owner.myControler.firstPressed(Buttons.B);
                }
                pad.update(gameTime);

                // Registered after pad.update, so physics sees the paddle at the position it has
                // after this frame's input.
                physics.addImportantObject(pad);

                if (!(isInWorld(pad)))
                {
                    // A paddle that is fully outside the arena is shifted back by an offset on each
                    // axis it is out on. For example, with a width of 800 and X = -10, newX = 400 +
                    // 10 = 410, which moves it to X = 400; X = 810 gives newX = -410.
                    float newX = 0;
                    float newY = 0;
                    if (pad.Position.X <= 0)
                    {
                        newX = width / 2 - pad.Position.X;
                    }
                    else if (pad.Position.X >= width)
                    {
                        newX = width / 2 - pad.Position.X;
                    }
                    if (pad.Position.Y <= 0)
                    {
                        newY = height / 2 - pad.Position.Y;
                    }
                    else if (pad.Position.Y >= height)
                    {
                        newY = height / 2 - pad.Position.Y;
                    }

                    pad.moveBy(new Vector2(newX, newY));
                }
            }
        }

        /// <summary>
        /// Does nothing when not networked. The paddle's current position is stored in its owner's
        /// PaddleData first. A locally owned paddle adds elapsed seconds and sends when
        /// IsTimeToSend, then resets its timer. Any other paddle tries to retrieve an update and
        /// takes the received location when one is present.
        /// </summary>
        private void SyncPaddle(Paddle p, GameTime gameTime)
        {
            //Determine if paddle needs to be synchronized or updates need to be pulled
            NetworkManager networkManager = NetworkManager.Instance;
            if (networkManager.IsNetworked)
            {
                // Every gamer in a networked session is expected to carry a PlayerTag, and the
                // cast result is used without a check.
                PlayerTag tag = p.Owner.Gamer.Tag as PlayerTag;

                PaddleData data = tag.Paddle;
                data.Location = p.Position;

                //Am I the owner or am I client?
                if (tag.LocalNetworkGamer != null)
                {
                    //This is my paddle
                    data.ElapsedTime = data.ElapsedTime + gameTime.ElapsedGameTime.Milliseconds / 1000f;
                    if (data.IsTimeToSend)
                    {
                        //send the paddle update and reset
                        data.Send();

                        data.ElapsedTime = 0;
                    }
                }
                else
                {
                    //This is someone Else's paddle
                    data.AttemptRetrieve();

                    if (data.Location.HasValue)
                    {
                        p.Position = data.Location.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Updates every non-ball, non-paddle object, reverses LifeBars at the edges of their
        /// track, and registers each object with physics as a boring object.
        /// </summary>
        private void UpdateBaseObjects(GameTime gameTime)
        {
           
            foreach (BaseObject obj in myObjects)
            {
                obj.update(gameTime);

                // The exact type is compared, so a subclass of LifeBar would not bounce here.
                if (obj.GetType() == typeof(LifeBar))
                {
                    LifeBar l = (LifeBar)obj;
                    if (l.IsHorizontal)
                    {
                        // A horizontal bar turns when its left edge goes below 60 or its right
                        // edge goes past width minus 57. With a width of 800, for example, the
                        // right limit is 743. Reversing velocity sends it back along the same
                        // axis.
                        if (l.X < 60 || l.X + l.Width > (width - 57))
                        {
                            l.PhysicalInfo.Velocity *= -1;
                        }
                    }
                    else
                    {
                        if (l.Y < 60 || l.Y + l.Height > (height - 57))
                        {
                            l.PhysicalInfo.Velocity *= -1;
                        }
                    }
                }
   
                physics.addBoringObject(obj);
            }
        }

        /// <summary>
        /// Returns null when not networked or when the paddle's gamer is not in the session. A
        /// local gamer's paddle uses the wrapper on its tag, which SendInputOverNetwork refreshes
        /// earlier in the frame. A remote gamer's paddle uses the first matching input message from
        /// the inbox, or null if none has arrived.
        /// </summary>
        private InputWrapper GetInputWrapper(Paddle p, NetworkManager networkManager)
        {
            if (networkManager.IsNetworked)
            {
                foreach (NetworkGamer networkGamer in networkManager.NetworkSession.AllGamers)
                {
                    if (p.Owner.Gamer != null && p.Owner.Gamer.Equals(networkGamer))
                    {
                        //we found our gamer
                        //Am I the one and only allowable input channel?
                        if (p.Owner.Gamer is LocalNetworkGamer)
                        {
                            return (p.Owner.Gamer.Tag as PlayerTag).InputWrapper;
                        }
                        else
                        {
                            //Look for input packets from server
                            List<NetworkMessage> messages =
                                networkManager.GetFrom(delegate(NetworkMessage message)
                                {
                                    // Tests for the InputWrapper bit with a mask, so a message
                                    // whose type combines several flags still matches, but only if
                                    // it came from this gamer.
                                    return (message.MessageType & NetworkMessageType.InputWrapper) == NetworkMessageType.InputWrapper
                                        && message.Owner == networkGamer;
                                });

                            if (messages.Count > 0)
                            {                               
                                //Take the first message and remove it from the inbox
                                InputWrapperMessage inputWrapperMessage = messages[0] as InputWrapperMessage;

                                // Removing the message means each received input state is applied
                                // to one frame only. Later messages from the same gamer wait in
                                // the inbox for the following frames.
                                networkManager.RemoveFromInboxMessage(inputWrapperMessage);

                                PlayerTag playerTag = networkGamer.Tag as PlayerTag;
                                // The received wrapper is also stored on the remote gamer's tag,
                                // so it stays available after this frame.
                                playerTag.InputWrapper = inputWrapperMessage.InputWrapper;

                                return inputWrapperMessage.InputWrapper;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For each local gamer in a networked session it reads that gamer's controller into their
        /// InputWrapper, and queues an InputWrapperMessage only when the state has changed, so an
        /// unchanged input sends nothing. It does nothing when not networked.
        /// </summary>
        private void SendInputOverNetwork(float fElapsedTime)
        {
            //Now determine from the owner if the input data has changed, then send to clients
            NetworkManager networkManager = NetworkManager.Instance;
            if (networkManager.IsNetworked)
            {
                foreach (NetworkGamer networkGamer in networkManager.NetworkSession.AllGamers)
                {
                    LocalNetworkGamer localNetworkGamer = networkGamer as LocalNetworkGamer;
                    if (localNetworkGamer != null)
                    {
                        PlayerIndex controllingPlayer = localNetworkGamer.SignedInGamer.PlayerIndex;

                        PlayerTag playerTag = localNetworkGamer.Tag as PlayerTag;

                        //Always update the local input wrapper regardless of network state
                        Controler controler = new Controler(controllingPlayer);
                        playerTag.InputWrapper.Update(controler);

                        if (playerTag.InputWrapper.StateChanged)
                        {
                            timeSinceInputSend = 0f;
                            networkManager.AddToSendList(new InputWrapperMessage(playerTag.InputWrapper));
                            DebugLog.WriteEntry("Network Input Data Send: State Changed", new KeyValuePair<string, object>("Button Presses", playerTag.InputWrapper.CurrentState.ButtonsPressed), 
                                new KeyValuePair<string, object>("Left Stick", playerTag.InputWrapper.CurrentState.LeftJoy),
                                new KeyValuePair<string, object>("Right Stick", playerTag.InputWrapper.CurrentState.RightJoy));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues only the objects whose bounds the camera contains, in the order other objects,
        /// balls, paddles, and then lets the renderer draw them with the screen's SpriteBatch.
        /// </summary>
        protected void drawCam()
        {
            //ONLY draw the things we need to lol
            foreach (BaseObject obj in myObjects)
            {
                if (myCam.worldContains(obj.Bounds))
                {
                    renderer.addToDrawList(obj);
                }
            }
            foreach (Ball b in myBalls)
            {
                if (myCam.worldContains(b.Bounds))
                {
                    renderer.addToDrawList(b);
                }
            }
            foreach (Paddle pad in myPaddles)
            {
                if (myCam.worldContains(pad.Bounds))
                {
                    renderer.addToDrawList(pad);
                }
            }

            renderer.draw(myCam, myScreen.ScreenManager.SpriteBatch);
        }
        /// <summary>
        /// Draws nothing while there is no camera.
        /// </summary>
        public void draw()
        {
            if (myCam != null)
            {
                drawCam();
            }
        }
        /// <summary>
        /// Returns false only when the object's polygon lies wholly beyond an edge, so an object
        /// that still overlaps the arena by any amount counts as in. For example, with a width of
        /// 800, a polygon spanning X 790 to 810 is still in.
        /// </summary>
        public bool isInWorld(BaseObject obj)
        {
            //not in world wtf?
            if (obj.poly.maxX() < 0)
            {
                return false;
            }
            if (obj.poly.minX() > width)
            {
                return false;
            }
            if (obj.poly.maxY() < 0)
            {
                return false;
            }
            if (obj.poly.minY() > height)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Scores a ball that has left the arena. The side it left by picks a player index, the
        /// paddle of that index (closePad) is the one the ball got past, and the paddle of the
        /// ball's owner (farPad) is the one that sent it. The ball is then given back to a paddle
        /// and stays in myBalls.
        /// </summary>
        private void ballOut(Ball b)
        {
            //set hitbox to round-ish:
            b.Height = b.Image.Height;
            b.Width = b.Image.Width;
            b.poly = new PolyCircle(
                new Vector2(b.Height, b.Width) / 2 + b.Position, b.Height / 2);

            //this code is sloppy I know
            Paddle closePad = null;
            Paddle farPad = null;
            // Each later check overwrites the earlier ones, so a ball past both a side edge and
            // the top or bottom edge counts as past the top or bottom. Player One is the default.
            PlayerIndex beyond = PlayerIndex.One;
            if (b.poly.maxX() < 0)
            {
                beyond = PlayerIndex.One;
            }
            if (b.poly.minX() > width)
            {
                beyond = PlayerIndex.Two;
            }
            if (b.poly.maxY() < 0)
            {
                beyond = PlayerIndex.Three;
            }
            if (b.poly.minY() > height)
            {
                beyond = PlayerIndex.Four;
            }
            //this is bad m'kay
            foreach (Paddle p in myPaddles)
            {
                // One pass finds both paddles and stops early once both are found. If no paddle
                // has the ball owner's player, farPad stays null.
                if (p.Owner.Equals(b.Owner))
                {
                    farPad = p;
                }
                if (p.Owner.myPlayer == beyond)
                {
                    closePad = p;
                }
                if ((closePad != null) && (farPad != null))
                {
                    break;
                }
            }
            //if closePad == null: someone quit this should be handled in the onquit method ;)
            if (closePad == null)
            {
                farPad.addBall(b);
                return;
            }
            // The ball got past its own owner: that player loses a ball and takes the
            // MY_BALL_PAST_ME score, and the ball goes to the paddle holding the fewest balls.
            if (closePad.Equals(farPad))
            {
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("ballOutOnSelf");
                farPad.Owner.addLostBall(farPad.Owner.myPlayer);
                farPad.Owner.addToScore(Player.MY_BALL_PAST_ME);
                giveToLeastBalls(b);
            }
            else
            {
                farPad.Owner.addKill(closePad.Owner.myPlayer);
                farPad.Owner.addToScore(Player.BALL_PAST_OTHER);
                closePad.Owner.addToScore(Player.OTHER_BALL_PAST_ME);
                // A ball counts as straight when it never collided and has exactly zero spin. Then
                // the opponent's straightBallsLetOut count rises and the sender is credited with a
                // straight ball.
                if (!b.HadACollision && b.PhysicalInfo.Spin == 0f)
                {
                    closePad.Owner.straightBallsLetOut++;
                    farPad.Owner.addStraightBall(closePad.Owner.myPlayer);
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("straightBalled");
                }
                else
                {
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("ballOutOnOpponent");
                }
                farPad.addBall(b);
            }
        }
        /// <summary>
        /// Counts the balls each paddle's owner holds, picks a paddle with the fewest, and gives it
        /// the ball. If no paddle has a living owner, the ball is queued for removal instead.
        /// </summary>
        public void giveToLeastBalls(Ball b)
        {
            // Make sure the owner is no longer the person who let the ball out.
            b.Owner = null;
            // Indexed in step with Paddles, so balls[i] belongs to Paddles[i].
            int[] balls = new int[Paddles.Count];
            foreach (Ball ball in Balls)
            {
                for (int i = 0; i < Paddles.Count; i++)
                {
                    if (ball.Owner == Paddles[i].Owner && !Paddles[i].Owner.Dead)
                    {
                        balls[i]++;
                    }
                    // A dead owner gains 100 for every ball in the list, which keeps dead paddles
                    // from ever holding the minimum while a living one exists. With 3 balls, for
                    // example, a dead paddle scores 300.
                    if (Paddles[i].Owner.Dead)
                    {
                        balls[i]+=100;
                    }
                }
            }
            // -1 is used as an invalid number
            int min = -1;
            // The first index with no smaller count is taken, so a tie goes to the earliest paddle
            // in the list.
            for (int i = 0; i < Paddles.Count; i++)
            {
                bool isMin = true;
                for (int j = 0; j < Paddles.Count; j++)
                {
                    if (balls[j] < balls[i])
                    {
                        isMin = false;
                    }
                }
                if (isMin)
                {
                    min = i;
                    break;
                }
            }
            bool assigned = false;
            if (min > 0)
            {
                Paddles[min].addBall(b);
                assigned = true;
            }
            else
            {
                for (int i = 0; i < Paddles.Count; i++)
                {
                    if (!Paddles[i].Owner.Dead)
                    {
                        Paddles[i].addBall(b);
                        assigned = true;
                        break;
                    }
                }
            }
            if (!assigned)
            {
                //every paddle is dead so remove it
                removeList.Add(b);
            }
        }
        /// <summary>
        /// Sorts an object by exact type: a Ball or Paddle joins its own list, and anything else
        /// joins myObjects and is written into the brick map. Breakable blocks then raise
        /// brickCount using the same tests removeObject uses to lower it.
        /// </summary>
        public void addObject(BaseObject obj)
        {
            if (obj.GetType() == typeof(Ball)) myBalls.Add((Ball)obj);
            else if (obj.GetType() == typeof(Paddle)) myPaddles.Add((Paddle)obj);
            else
            {
                myObjects.Add(obj);
                addToBrickMap(obj);
            }

            if (obj.GetType() == typeof(Square) ||
                    obj.GetType() == typeof(Triangle) ||
                    obj.GetType() == typeof(Circle))
            {
                // A Square, Triangle or Circle is cast to Brick here, so those types must derive
                // from Brick.
                if (!(((Brick)obj).invun) && (((Brick)obj).BaddleBlock == null))
                {
                    brickCount++;
                }
            }

            if (obj.GetType() == typeof(PaddlePowerBlock) && !((PaddlePowerBlock)obj).Invunerable)
            {
                brickCount++;
            }
        }
        /// <summary>
        /// Takes the object out of physics and its list, and clears its brick map cell. A breakable
        /// block also lowers brickCount and tells the screen a brick was killed at its centre in
        /// screen coordinates, with no killer. This must not be called while the matching list is
        /// being iterated; use RemoveList then.
        /// </summary>
        public void removeObject(BaseObject obj)
        {
            physics.removeObject(obj);
            //remove it from the physics object lists if it exists
            if (obj.GetType() == typeof(Ball)) myBalls.Remove((Ball)obj);
            else if (obj.GetType() == typeof(Paddle)) myPaddles.Remove((Paddle)obj);
            else
            {
                myObjects.Remove(obj);
                removeFromBrickMap(obj);
            }

            if (obj.GetType() == typeof(Square) ||
                    obj.GetType() == typeof(Triangle) ||
                    obj.GetType() == typeof(Circle))
            {
                if (!(((Brick)obj).invun) && (((Brick)obj).BaddleBlock == null))
                {
                    brickCount--;
                    myScreen.brickKilled(obj.PolyBounds.CenterPoint+myCam.ScreenPosition,null);
                }
            }

            if (obj.GetType() == typeof(PaddlePowerBlock) && !((PaddlePowerBlock)obj).Invunerable)
            {
                brickCount--;
                myScreen.brickKilled(obj.PolyBounds.CenterPoint + myCam.ScreenPosition, null);
            }
        }

        /// <summary>
        /// Same steps as the one-argument overload, except that killer is passed to brickKilled so
        /// the screen can credit that player.
        /// </summary>
        public void removeObject(BaseObject obj, Player killer)
        {
            physics.removeObject(obj);
            //remove it from the physics object lists if it exists
            if (obj.GetType() == typeof(Ball)) myBalls.Remove((Ball)obj);
            else if (obj.GetType() == typeof(Paddle)) myPaddles.Remove((Paddle)obj);
            else
            {
                myObjects.Remove(obj);
                removeFromBrickMap(obj);
            }

            if (obj.GetType() == typeof(Square) ||
                    obj.GetType() == typeof(Triangle) ||
                    obj.GetType() == typeof(Circle))
            {
                if (!(((Brick)obj).invun) && (((Brick)obj).BaddleBlock == null))
                {
                    brickCount--;
                    myScreen.brickKilled(obj.PolyBounds.CenterPoint + myCam.ScreenPosition, killer);
                }
            }

            if (obj.GetType() == typeof(PaddlePowerBlock) && !((PaddlePowerBlock)obj).Invunerable)
            {
                brickCount--;
                myScreen.brickKilled(obj.PolyBounds.CenterPoint + myCam.ScreenPosition, killer);
            }
        }

        public float Width
        {
            get { return width; }
        }
        public float Height
        {
            get { return height; }
        }

        /// <summary>
        /// Searches the paddles still in the world, so it returns null for a player whose paddle
        /// has been removed.
        /// </summary>
        public Player getPlayer(PlayerIndex p)
        {
            foreach (Paddle pad in Paddles)
            {
                if (pad.Owner.myPlayer == p)
                {
                    return pad.Owner;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the object's position, truncated to whole pixels, to a cell by subtracting the
        /// 64-pixel origin and dividing by Brick.WIDTH. An object at (64, 64), for example, lands
        /// in cell (0, 0). Positions outside 64 to 480 on either axis are ignored.
        /// </summary>
        private void addToBrickMap(BaseObject obj)
        {
            int posX = (int)obj.Position.X;
            int posY = (int)obj.Position.Y;

            if (posX < 64 || posX > 480 || posY < 64 || posY > 480)
            {
                return;
            }

            int x = (posX - 64) / Brick.WIDTH;
            int y = (posY - 64) / Brick.WIDTH;

            if (obj is Brick)
            {
                // A second brick on a BasicBrick cell turns it into TwoTriangles, and
                // removeFromBrickMap steps it back down one level. The invulnerable and baddle
                // block checks below run afterwards, so they override the stacked value.
                if (_BrickMap[x, y] == Brick_Map_Type.Empty)
                {
                    _BrickMap[x, y] = Brick_Map_Type.BasicBrick;
                }
                else if (_BrickMap[x, y] == Brick_Map_Type.BasicBrick)
                {
                    _BrickMap[x, y] = Brick_Map_Type.TwoTriangles;
                }

                if (((Brick)obj).Invunerable)
                {
                    _BrickMap[x, y] = Brick_Map_Type.Invunerable;
                }

                if (((Brick)obj).BaddleBlock != null)
                {
                    _BrickMap[x, y] = Brick_Map_Type.BaddleBlock;
                }
            }
            // Obstacles and PaddlePowerBlocks overwrite whatever state the cell had.
            if (obj is Obstacle)
            {
                _BrickMap[x, y] = Brick_Map_Type.Obstacle;
            }
            if (obj is PaddlePowerBlock)
            {
                _BrickMap[x, y] = Brick_Map_Type.PaddlePower;
            }
        }

        /// <summary>
        /// Uses the same position-to-cell mapping as addToBrickMap, so an object must still be at
        /// the position it was added at for the right cell to be cleared.
        /// </summary>
        private void removeFromBrickMap(BaseObject obj)
        {
            int posX = (int)obj.Position.X;
            int posY = (int)obj.Position.Y;

            if (posX < 64 || posX > 480 || posY < 64 || posY > 480)
            {
                return;
            }

            int x = (posX - 64) / Brick.WIDTH;
            int y = (posY - 64) / Brick.WIDTH;

            if (obj is Brick)
            {
                // This mirrors the stacking in addToBrickMap: removing one of two stacked bricks
                // leaves BasicBrick, and any other brick state clears the cell.
                if (_BrickMap[x,y] == Brick_Map_Type.TwoTriangles)
                {
                    _BrickMap[x, y] = Brick_Map_Type.BasicBrick;
                }
                else
                {
                    _BrickMap[x, y] = Brick_Map_Type.Empty;
                }
            }
            if (obj is Obstacle)
            {
                _BrickMap[x, y] = Brick_Map_Type.Empty;
            }
            if (obj is PaddlePowerBlock)
            {
                _BrickMap[x, y] = Brick_Map_Type.Empty;
            }
        }

        /// <summary>
        /// Searches paddles, then balls, then other objects, returning the first object with the
        /// id, or null if none has it. Each search is linear in the list's size.
        /// </summary>
        public BaseObject getObjectById(int id)
        {
            foreach (Paddle p in Paddles)
            {
                if (p.ObjectId == id)
                {
                    return p;
                }
            }
            foreach (Ball b in Balls)
            {                 
                if (b.ObjectId == id)
                {
                    return b;
                }
            }
            foreach (BaseObject obj in OtherObjects)
            {
                if (obj.ObjectId == id)
                {
                    return obj;
                }
            }

            return null;
        }
    }
}
