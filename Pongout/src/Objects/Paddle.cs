/*
 * A player's paddle that moves from stick input, keeps itself inside a fixed play area, and queues
 * balls it has caught, parking the first in a net beside its face until fired. Each update turns
 * the sticks into velocity, drops queued balls that have begun moving, ticks the arcade power
 * timers, handles power cycling and use, then places, steers, flickers and releases the held ball.
 * Button fields are cleared at the end of every update, so their source must set them again each
 * frame; the sticks keep their last value. moveBy carries all queued balls along with the paddle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Pongout.StateManager;
using Pongout.Screens;
using Pongout.Sound;
using Pongout.Physics;
using Pongout.PaddlePowers;
using Pongout.Networking;
using Pongout.Networking.Messages;

namespace Pongout.Objects
{
    public class Paddle : ImageObject
    {
        public const int PaddleWidth = 20;
        public const int PaddleHeight = 102;

        /// <summary>
        /// Minimum milliseconds between two releases; releaseBall compares it with timeSinceShot
        /// before firing.
        /// </summary>
        private const int SHOT_DELAY = 250;
        public static float MAX_PADDLE_SPEED = 800f;
        /// <summary>
        /// Milliseconds a ball may sit in the net before update fires it; flicker starts at three
        /// quarters of this, 3750 ms.
        /// </summary>
        public static float MAX_HOLDING_TIME = 5000;
        /// <summary>
        /// Milliseconds between visibility toggles while the held ball flickers, so 100 gives ten
        /// toggles a second.
        /// </summary>
        public static float MAX_VISIBLE_TIME = 100;

        #region Enumerations

        private enum CycleDir
        {
            Left,
            Right,
            None
        }

        private int TIME_BETWEEN_SYNC = 200;
        /// <summary>
        /// Milliseconds a held D-pad direction must stay down before it cycles the selected power
        /// again.
        /// </summary>
        private int PP_CYCLE_TIME = 100;

        #endregion

        #region Variables

        private Player owner;

        /// <summary>
        /// With moveX false the paddle travels only on Y, and with moveY false only on X; moveBy,
        /// moveTo and the held-ball bounds zero the locked axis or keep within it.
        /// </summary>
        public bool moveX;
        public bool moveY;

		/// <summary>
		/// Balls waiting in this paddle; index 0 is the one placed in the net and the only one
		/// fired.
		/// </summary>
		private List<Ball> mySpawns;
		
		/// <summary>
		/// Milliseconds the current ball has been held; reset to zero on each release.
		/// </summary>
		private float holdingTime;
		/// <summary>
		/// True once mySpawns[0] has been moved into the net; update sets it when the queue is
		/// non-empty and clears it on release or when the queue empties.
		/// </summary>
		private bool holdingBall;
		private float visibleChange;
		/// <summary>
		/// canRelease latches true once timeSinceShot reaches SHOT_DELAY and is cleared after each
		/// shot, spacing consecutive releases.
		/// </summary>
		private bool canRelease;
	    private float timeSinceShot;
        
		//INPUTS!
        public Vector2 leftStick;
        /// <summary>
        /// rightStick steers the held ball, the face buttons choose which player a power targets,
        /// and the joystick clicks release the ball.
        /// </summary>
        public Vector2 rightStick;
        public bool leftTrigger;
        public bool rightTrigger;

        public bool AButton;
        public bool BButton;
        public bool YButton;
        public bool XButton;

        public bool leftJoyDown;
        public bool rightJoyDown;

        private int _timeSinceLastSync = 0;

		#region Arcade Mode Power Up Variables
		//Arcade Mode stuffs!
        private float reversalSeconds;
        private float slowMoSeconds;
        private float smokeScreenSeconds;
        private float magnetSeconds;
		private float secondCounter;

        #endregion

	    /// <summary>
	    /// Direction of the D-pad press last acted on and the milliseconds since, used to repeat
	    /// power cycling while a direction is held.
	    /// </summary>
	    private CycleDir _LastCycleDir = CycleDir.None;
	    private int _PPCycleCount = 0;

		#endregion

        #region Constructors
        public Paddle(Texture2D img, Vector2 pos, Player owner, bool xMove, bool yMove)
            : base(img, pos, 100)
        {
            this.owner = owner;
            PhysicalInfo.WorldEffected = false;
            PhysicalInfo.Still = false;
            PhysicalInfo.Collideable = true;
            // Collision box sized from the texture, then centered on the sprite's center so it
            // lines up with the drawn image.
            PolyBounds = new AABB(img.Width, img.Height);
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);

            moveX = xMove;
            moveY = yMove;

            DrawOrder = 5000;
            holdingBall = false;
            mySpawns = new List<Ball>();
            holdingTime = 0;
        }
        #endregion

        public List<Ball> BallQueue
		{
			get
			{
				return mySpawns;
			}
		}

		#region Arcade Mode Power Up Properties
        public float ReversalSeconds
        {
            get
            {
                return reversalSeconds;
            }
            set
            {
                reversalSeconds = value;
            }
        }
        public float SlowMoSeconds
        {
            get
            {
                return slowMoSeconds;
            }
            set
            {
                slowMoSeconds = value;
            }
        }
        public float SmokeScreenSeconds
        {
            get
            {
                return smokeScreenSeconds;
            }
            set
            {
                smokeScreenSeconds = value;
            }
        }
        public float MagnetizedSeconds
        {
            get
            {
                return magnetSeconds;
            }
            set
            {
                magnetSeconds = value;
            }
        }
		#endregion

		/// <summary>
		/// Middle of the sprite from Position and size; a 20 by 102 paddle at (60, 200) gives (70,
		/// 251).
		/// </summary>
		public Vector2 Center { get { return new Vector2(Position.X + Width / 2f, Position.Y + Height / 2f); } }

		#region STD updates
		public override void update(GameTime time)
		{
		    // Counted before the cycle check runs so a held D-pad includes this frame's time.
		    _PPCycleCount += time.ElapsedGameTime.Milliseconds;
            
            base.update(time);
            // Full deflection gives MAX_PADDLE_SPEED on that axis; a stick of (0.5, 1) becomes
            // (400, -800) after the Y flip below.
            Vector2 newVel = leftStick * MAX_PADDLE_SPEED;
            //Invert Y vel since up on the screen is -Y, even though up on our joystick is a +Y
            newVel.Y *= -1;
            // Quarter speed for steering the held ball; it is later scaled by elapsed milliseconds
            // / 1000, so a full stick moves the ball 200 units per second, about 3.2 per 16 ms
            // frame.
            Vector2 paddleMovement = rightStick * MAX_PADDLE_SPEED / 4;

			if ( leftJoyDown || rightJoyDown )
			{
				releaseBall();
			}

			// A queued ball with any velocity has been fired or knocked loose, so it leaves the
			// queue; i is stepped back because Remove shifts the next ball into this slot.
			for (int i = 0; i < mySpawns.Count; i++)
			{
				Ball b = mySpawns[i];
				if (b.PhysicalInfo.Velocity.Length() > 0)
				{
					mySpawns.Remove(b);
					i--;
					
                    if (mySpawns.Count <= 0)
                    {
                        holdingBall = false;
                    }
				}
			}

            timeSinceShot += time.ElapsedGameTime.Milliseconds;

            secondCounter += time.ElapsedGameTime.Milliseconds;

            CheckCyclePaddlePower();

            CheckUsePaddlePower();
            
            // One arcade tick per accumulated second; the counter is reset to zero rather than
            // reduced by 1000, so time past the mark in that frame is not carried over.
            if (secondCounter >= 1000f)
            {
                #region Arcade Mode Power Up Checks

                reversalSeconds--;
                slowMoSeconds--;
                smokeScreenSeconds--;
                magnetSeconds--;

                // A timer that falls below zero is pinned at zero and the owner's flag cleared; a
                // timer already at zero goes to -1 and back each tick, clearing its flag again.
                if (reversalSeconds < 0)
                {
                    reversalSeconds = 0;
                    owner.isReversed = false;
                }
                if (slowMoSeconds < 0)
                {
                    slowMoSeconds = 0f;
                    owner.isSlowMo = false;
                }
                if (smokeScreenSeconds < 0)
                {
                    smokeScreenSeconds = 0f;
                    owner.isSmokeScreen = false;
                }
                if (magnetSeconds < 0)
                {
                    magnetSeconds = 0;
                    owner.isMagnetized = false;
                }
                #endregion 


                secondCounter = 0f;
            }

            // Reversal flips both velocity components, so pushing the stick right moves the paddle
            // left.
            if (reversalSeconds > 0)
            {
                newVel *= -1;
            }

            PhysicalInfo.Velocity = newVel;

			// Runs only when no ball sits in the net yet; the head ball is made non-collideable so
			// it can overlap the paddle, and visibleChange restarts the flicker clock.
			if (!holdingBall && mySpawns.Count > 0)
			{
				holdingBall = true;
				visibleChange = 0f;
				mySpawns[0].PhysicalInfo.Collideable = false;
				mySpawns[0].Visible = true;
				
				//Place the ball in the net until it can be shot
				mySpawns[0].moveTo(new Vector2(poly.CenterPoint.X - mySpawns[0].Width / 2f, poly.CenterPoint.Y - mySpawns[0].Height / 2f));
				
				//Realign the ball in the net according to who owns it
				if (owner.myPlayer == PlayerIndex.One)
				{
					// Shifts the ball by half of paddle width plus ball width plus a 4 unit pad,
					// leaving a 2 unit gap: with width 20 and a 16 wide ball the shift is 20, so
					// the ball's near edge sits 12 from center against the paddle edge at 10.
					// Player One goes to +X, Two to -X, Three to +Y, Four to -Y.
					mySpawns[0].moveBy(new Vector2(Width + mySpawns[0].Width + 2f + 2f, 0f) / 2);
				}
				if (owner.myPlayer == PlayerIndex.Two)
				{
                    mySpawns[0].moveBy(new Vector2(Width + mySpawns[0].Width + 2f + 2f, 0f) / -2);
				}
				if (owner.myPlayer == PlayerIndex.Three)
				{
                    mySpawns[0].moveBy(new Vector2(0f, Height + mySpawns[0].Height + 2f + 2f) / 2);
				}
				if (owner.myPlayer == PlayerIndex.Four)
				{
                    mySpawns[0].moveBy(new Vector2(0f, Height + mySpawns[0].Height + 2f + 2f) / -2);
				}
			}

			// The held ball follows right-stick steering only while the owner is alive.
			if (holdingBall && ! owner.Dead)
			{
                mySpawns[0].Owner = owner;
				// Flipped like the paddle velocity, since screen up is -Y.
				paddleMovement.Y *= -1;

				// Only the component along the paddle's travel axis is kept, so the ball slides
				// along the paddle's length.
				if (!moveX)
				{
					paddleMovement.X = 0;
				}
				if (!moveY)
				{
					paddleMovement.Y = 0;
				}

				//Move the ball
                mySpawns[0].moveBy(paddleMovement / 1000 * time.ElapsedGameTime.Milliseconds);

				//Stay in bounds on the X
				if (!moveX)
				{
					// When the paddle travels on Y, the ball is pushed back so its top is not
					// above the paddle's top and its bottom not below the paddle's bottom.
					float rearBumperDist = poly.minY() - mySpawns[0].poly.minY();
					
					if (rearBumperDist > 0)
					{
						mySpawns[0].moveBy(new Vector2(0f, rearBumperDist));
					}

					float leftBumperDist = mySpawns[0].poly.maxY() - poly.maxY() ;

					if (leftBumperDist > 0 )
					{
						mySpawns[0].moveBy(new Vector2(0f, -leftBumperDist));
					}
				}

				//Stay in bounds on the Y
				if (!moveY)
				{
					// The same bound on X for paddles that travel on X.
					float rearBumperDist = poly.minX() - mySpawns[0].poly.minX();

					if (rearBumperDist > 0)
					{
						mySpawns[0].moveBy(new Vector2(rearBumperDist,0f));
					}

					float leftBumperDist = mySpawns[0].poly.maxX() - poly.maxX() ;
					
					if (leftBumperDist > 0 )
					{
						mySpawns[0].moveBy(new Vector2(-leftBumperDist, 0f));
					}
				}
				
                if (owner.myControler != null)
                {
                    if (owner.myControler.firstPressed(Buttons.A) || owner.myControler.firstPressed(Buttons.B))
                    {
						releaseBall();
					}
				}
				
				// Forced release after MAX_HOLDING_TIME milliseconds; releaseBall resets
				// holdingTime.
				if (holdingTime >= MAX_HOLDING_TIME && mySpawns.Count > 0)
				{
					releaseBall();
				}

				// Past three quarters of the hold limit the ball blinks, toggling Visible each
				// time visibleChange reaches MAX_VISIBLE_TIME.
				if (holdingTime >= MAX_HOLDING_TIME * .75f)
				{
					if (visibleChange >= MAX_VISIBLE_TIME)
					{
						visibleChange = 0f;
						
                        if (mySpawns[0].Visible)
						{
							mySpawns[0].Visible = false;
						}
						else
						{
							mySpawns[0].Visible = true;
						}
					}

					visibleChange += time.ElapsedGameTime.Milliseconds;
				}
				holdingTime += time.ElapsedGameTime.Milliseconds;
			}

            //Assume up
            AButton = false;
            BButton = false;
            XButton = false;
            YButton = false;

            leftJoyDown = false;
            rightJoyDown = false;

            leftTrigger = false;
            rightTrigger = false;
		}

	    /// <summary>
	    /// Shoulder buttons cycle once per new press. A held D-pad cycles at once on a new
	    /// direction, then again each time more than PP_CYCLE_TIME ms pass; with 16 ms frames and
	    /// DPadRight held 350 ms it fires at 0, then at about 112, 224 and 336 ms. Releasing both
	    /// directions resets the direction so the next press acts immediately.
	    /// </summary>
	    private void CheckCyclePaddlePower()
	    {
            if(owner.myControler == null)
                return;

	        if (owner.myControler.firstPressed(Buttons.LeftShoulder))
	        {
	            owner.cyclePaddlePowerBackward();
	            return;
	        }

	        if (owner.myControler.firstPressed(Buttons.RightShoulder))
	        {
	            owner.cyclePaddlePowerFoward();
	            return;
	        }

	        if (owner.myControler.isButtonDown(Buttons.DPadLeft))
	        {
                if (_PPCycleCount > PP_CYCLE_TIME || _LastCycleDir != CycleDir.Left)
                {
                    owner.cyclePaddlePowerBackward();
                    _PPCycleCount = 0;
                    _LastCycleDir = CycleDir.Left;
                }
	            return;
	        }

	        if (owner.myControler.isButtonDown(Buttons.DPadRight))
	        {
	            if (_PPCycleCount > PP_CYCLE_TIME || _LastCycleDir != CycleDir.Right)
	            {
	                owner.cyclePaddlePowerFoward();
	                _PPCycleCount = 0;
	                _LastCycleDir = CycleDir.Right;
	            }
	            return;
	        }

	        _LastCycleDir = CycleDir.None;
	    }

        private void CheckUsePaddlePower()
        {
            // A negative index means no power is selected.
            if (owner.ActivePaddlePowerIndex < 0)
                return;

            PaddlePower selectedPower = null;
            Player affectedPlayer = null;
            
            // Each face button names one target player: X One, B Two, Y Three, A Four; if several
            // are down the later check wins, so Y overrides X, B and A.
            if (AButton)
            {
                selectedPower = owner.StoredPowers[owner.ActivePaddlePowerIndex];
                affectedPlayer = selectedPower.World.getPlayer(PlayerIndex.Four);
            }
            if (BButton)
            {
                selectedPower = owner.StoredPowers[owner.ActivePaddlePowerIndex];
                affectedPlayer = selectedPower.World.getPlayer(PlayerIndex.Two);
            }
            if (XButton)
            {
                selectedPower = owner.StoredPowers[owner.ActivePaddlePowerIndex];
                affectedPlayer = selectedPower.World.getPlayer(PlayerIndex.One);
            }
            if (YButton)
            {
                selectedPower = owner.StoredPowers[owner.ActivePaddlePowerIndex];
                affectedPlayer = selectedPower.World.getPlayer(PlayerIndex.Three);
            }
            
            if (selectedPower != null && affectedPlayer != null)
            {
                // A player who already has a power on them cannot receive another, and a smoke
                // screen is not used on a player already smoked; the power is consumed only when it
                // actually activates.
                if (!affectedPlayer.PaddlePowerOnMe)
                {
                    if (selectedPower.Type == PongoutData.PADDLE_POWER_TYPE.SmokeScreen)
                    {
                        if (!affectedPlayer.isSmokeScreen)
                        {
                            selectedPower.activateOn(affectedPlayer, owner);
                            owner.removeActivePaddlePower();
                        }
                    }
                    else
                    {
                        selectedPower.activateOn(affectedPlayer, owner);
                        owner.removeActivePaddlePower();
                    }
                }
            }
        }
		#endregion

		/// <summary>
		/// Fires mySpawns[0] from the net, picks its direction from where it sits relative to the
		/// paddle, removes it from the queue, broadcasts it when networked, plays the release cue
		/// and restarts the shot delay.
		/// </summary>
		private void releaseBall()
		{
	        // With an empty queue, or a ball not yet placed in the net, nothing is fired and
	        // canRelease is left as is.
	        if (owner.Dead || mySpawns.Count <= 0 || !holdingBall)
	        {
	            return;
	        }

		    // The first release after a shot waits until SHOT_DELAY ms have passed; until then the
		    // call returns without firing.
		    if (!canRelease)
		    {
                if (timeSinceShot >= SHOT_DELAY)
                {
                    canRelease = true;
                }
                else
                {
                    return;
                }
		    }

			//Release the ball we're holding
			mySpawns[0].PhysicalInfo.Collideable = true;
			mySpawns[0].PhysicalInfo.Still = false;

			//Choose a direction to fire the ball towards
			Vector2 ballCenter = mySpawns[0].poly.CenterPoint;

			// Checked in order above, below, left, right of the paddle box: a ball right of player
			// One's paddle fires in +X at BALL_START_SPEED. A center in none of these regions,
			// such as diagonally past a corner, keeps the velocity it already had, zero after
			// addBall.
			if (ballCenter.Y <= poly.minY() && ballCenter.X >= poly.minX() && ballCenter.X <= poly.maxX() )
			{
				mySpawns[0].PhysicalInfo.Velocity = new Vector2(0f, -Ball.BALL_START_SPEED);
			}
			else if (ballCenter.Y >= poly.maxY() && ballCenter.X >= poly.minX() && ballCenter.X <= poly.maxX())
			{
				mySpawns[0].PhysicalInfo.Velocity = new Vector2(0f, Ball.BALL_START_SPEED);
			}
			else if (ballCenter.X <= poly.minX() && ballCenter.Y >= poly.minY() && ballCenter.Y <= poly.maxY() )
			{
				mySpawns[0].PhysicalInfo.Velocity = new Vector2(-Ball.BALL_START_SPEED, 0f);
			}
			else if (ballCenter.X >= poly.maxX() && ballCenter.Y >= poly.minY() && ballCenter.Y <= poly.maxY())
			{
				mySpawns[0].PhysicalInfo.Velocity = new Vector2(Ball.BALL_START_SPEED, 0f);
			}

			mySpawns[0].Visible = true;

            // Send out a predictive sync message if we're networked
            Ball b = mySpawns[0];
			// Removed from the queue and holdingBall cleared, so the next ball is placed in the
			// net on the following update.
			mySpawns.RemoveAt(0);
			holdingBall = false;
			holdingTime = 0f;

            if (NetworkManager.Instance.IsNetworked)
            {
				b.BroadcastInfo();
            }
			
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("ballRelease");

	        canRelease = false;
	        timeSinceShot = 0f;
		}

	    public Player Owner
	    {
	        get { return this.owner; }
	    }

		/// <summary>
		/// Movement is halved under slow motion, the locked axis zeroed and the moving axis bounded
		/// to Y 62 to 515 or X 60 to 517: with maxY at 510 and val.Y of 10, val.Y becomes 5. The
		/// clamped amount is added to the owner's totalMovement and applied to every queued ball so
		/// they move with the paddle.
		/// </summary>
		public override void moveBy(Vector2 val)
		{
			if (owner != null)
			{
				//Do Arcade Mode, here
				if (owner.isSlowMo)
				{
					//Set speed of paddle to 50%

                    val *= .5f;
				}
			}
            
            if (!moveX)
            {
                val.X = 0f;
                if (poly.maxY() + val.Y > 515f )
                {
                    val.Y = 515f - poly.maxY();
                }
                if (poly.minY() + val.Y < 62f)
                {
                    val.Y = 62f - poly.minY();
                }
            }
            if (!moveY)
            {
                val.Y = 0f;
                if (poly.maxX() + val.X > 517f)
                {
                    val.X = 517f - poly.maxX();
                }
                if (poly.minX() + val.X < 60f )
                {
                    val.X = 60f - poly.minX();
                }
            }

            //Add this movement to our summary of how much the paddle has moved
            base.moveBy(val);
            owner.totalMovement += val.Length();

			foreach(Ball b in mySpawns)
			{
				b.moveBy(val);
			}
		}

        /// <summary>
        /// Stops the ball, makes it non-collideable and still, and centers it on the paddle; update
        /// later offsets it into the net once it heads the queue.
        /// </summary>
        public void addBall(Ball b)
		{
			//Prime the ball for the catch
            b.Owner = owner;
            b.HadACollision = false;
            b.PhysicalInfo.Acceleration *= 0f;
            b.PhysicalInfo.Velocity *= 0f;
            b.PhysicalInfo.Spin = 0f;
            b.PhysicalInfo.Collideable = false;
            b.Visible = true;
            b.PhysicalInfo.Still = true;
            b.moveTo(new Vector2(poly.CenterPoint.X - b.Width / 2f, poly.CenterPoint.Y - b.Height / 2f));

            mySpawns.Add(b);
		}

        /// <summary>
        /// Clears holdingBall when the queue becomes empty so a later ball is placed in the net
        /// afresh.
        /// </summary>
        public void removeBall(Ball b)
		{
            mySpawns.Remove(b);

            if (mySpawns.Count <= 0)
            {
                holdingBall = false;
            }
		}

        public override void HandleNetworkMessage(NetworkMessage msg)
        {
        }

        private void HandlePaddleSyncMsg(PosVelItemMessage msg)
        {
        }

        /// <summary>
        /// Runs the same locked-axis and bound checks as moveBy, then shifts the polygon by the
        /// change in position so the bounds follow the sprite; unlike moveBy it does not move
        /// queued balls.
        /// </summary>
        public override void moveTo(Vector2 val)
        {
            if (!moveX)
            {
                val.X = 0f;
                if (poly.maxY() + val.Y > 515f)
                {
                    val.Y = 515f - poly.maxY();
                }
                if (poly.minY() + val.Y < 62f)
                {
                    val.Y = 62f - poly.minY();
                }
            }
            if (!moveY)
            {
                val.Y = 0f;
                if (poly.maxX() + val.X > 517f)
                {
                    val.X = 517f - poly.maxX();
                }
                if (poly.minX() + val.X < 60f)
                {
                    val.X = 60f - poly.minX();
                }
            }

            poly.moveBy(val - position);
            position = val;
        }
	}
}
