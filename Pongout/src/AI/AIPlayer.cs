/*
 * Drives a computer-controlled paddle. Each update, once a short pre-game pause has run out and no
 * command is active, it predicts where moving balls and paddle powers will reach the strip this
 * player guards. Straight-moving objects use a box-crossing test and spinning balls use a circular
 * arc. It then lets the subclass run IntermediateUpdate and steps the current AIMovementCommand
 * through its phases: a reaction delay, movement along the paddle's single axis, a dwell at the
 * target, and then a hop to the command's Next, optionally releasing a queued ball.
 * m_CurrentCommand is the shared state that links these steps, and ReleaseCommand clears it when
 * the tracked object is gone. Helper methods add aiming error, pick a brick lane for ball
 * releases, and fire stored paddle powers at chosen opponents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Pongout.Objects;
using PongoutData;
using Pongout.World;
using Pongout.PaddlePowers;
using Pongout.Util;

namespace Pongout.AI
{
    public abstract class AIPlayer : Player, Microsoft.Xna.Framework.IUpdateable
    {
        #region Class Data

        /// <summary>
        /// One world reference is shared by all AI players because it is static. ExtractWorld
        /// refreshes it in the constructor and on every Update.
        /// </summary>
        protected static GameWorld m_GameWorld = null;

        /// <summary>
        /// Screen-space strips in pixels that each side guards inside the 576x576 world. The top
        /// and bottom strips span x 61 to 515, and the left and right strips span y 63 to 513.
        /// </summary>
        protected static Rectangle m_TopArea = new Rectangle(61, 0, 454, 36);
        protected static Rectangle m_RightArea = new Rectangle(540, 63, 36, 450);
        protected static Rectangle m_BottomArea = new Rectangle(61, 540, 454, 34);
        protected static Rectangle m_LeftArea = new Rectangle(0, 63, 36, 450);
        protected static Rectangle m_WorldArea = new Rectangle(0, 0, 576, 576);
        /// <summary>
        /// Weights for lane choice in selectARowToReleaseTo, keyed by the first brick type in the
        /// lane. A higher weight makes the lane more likely, so a paddle-power brick (7) is the
        /// most likely and an invulnerable one (1) the least.
        /// </summary>
        protected int BASIC_BRICK_WEIGHT = 4;
        protected int TWO_TRI_WEIGHT = 5;
        protected int INVUNERABLE_WEIGHT = 1;
        protected int PADDLE_POWER_WEIGHT = 7;
        protected int OBSTACLE_WEIGHT = 2;
        protected int EMPTY_WEIGHT = 3;
        protected int BADDLE_BLOCK_WEIGHT = 6;

        /// <summary>
        /// REVERSAL_PENALTY is added to ReactionTime while this player is reversed.
        /// SMOKE_SCREEN_PENALTY is subtracted from accuracy in adjustTargetPosition while
        /// smoke-screened.
        /// </summary>
        protected float REVERSAL_PENALTY = 0.250f;
        protected float SMOKE_SCREEN_PENALTY = 0.250f;

        protected bool m_bEnabled = true;
        protected PlayerSide m_Side;

        #endregion

        #region Class Data

        /// <summary>
        /// Predicted crossings are keyed by the time and point where each object reaches the
        /// protected strip. Both maps are rebuilt only while no command is active.
        /// </summary>
        protected Dictionary<IntersectionTime, Ball> m_AffectedBalls = new Dictionary<IntersectionTime, Ball>();
        protected Dictionary<IntersectionTime, PaddlePower> m_AffectedPaddlePowers = new Dictionary<IntersectionTime, PaddlePower>();

        #endregion

        #region Methods

        /// <summary>
        /// Single.MinValue is the "not running" sentinel for both timers. The post timer counts
        /// seconds spent sitting on the target, and the pre timer counts the reaction delay down to
        /// zero.
        /// </summary>
        private float m_fPostElapsedTime = Single.MinValue;
        private float m_fPreElapsedTime = Single.MinValue;
        protected Rectangle m_ProtectedArea;

        protected PlayerActions m_Actions;
        /// <summary>
        /// Head of the chain of movement commands being executed. Null means idle, which makes
        /// Update rerun the predictions.
        /// </summary>
        protected AIMovementCommand m_CurrentCommand = null;


        /// <summary>
        /// Chance from 0 to 1 that adjustTargetPosition lands inside the half-paddle window around
        /// the predicted point. The default 0.1 means about one aim in ten does.
        /// </summary>
        protected float _Accuracy = 0.100f;

        /// <summary>
        /// Runs every update after any fresh prediction and before command execution. Whatever
        /// m_CurrentCommand holds afterwards is what ExecuteCommand steps.
        /// </summary>
        protected abstract void IntermediateUpdate(GameTime gameTime);

        #endregion

        /// <summary>
        /// Order matters here. The world must be fetched before registering with its AIManager, and
        /// the side must be set before AxisValue and AxisInVector are used, since both switch on
        /// m_Side.
        /// </summary>
        protected AIPlayer(PlayerIndex owner)
            : base(owner)
        {
            m_Random = new Random();
            m_FirstBricks = new Brick_Map_Type[14];
            ExtractWorld();
            SetProtectedSide(owner);

            if (m_GameWorld != null)
            {
                m_GameWorld.AIManager.AIPlayers.Add(this);
            }

            // For PlayerIndex.One, the left strip's integer center is (18, 288). That gives
            // AxisCenter 288 and RectangleCenter (0, 288), a vector carrying only the paddle-axis
            // coordinate.
            AxisCenter = AxisValue(m_ProtectedArea.Center.ToVector2());
            RectangleCenter = AxisInVector(AxisCenter);
            this.myControler = null;

        }

        /// <summary>
        /// Maps the player index to a side and a strip: One is left, Two right, Three top and Four
        /// bottom. Any other index leaves m_Side at its default and m_ProtectedArea empty.
        /// </summary>
        private void SetProtectedSide(PlayerIndex owner)
        {
            switch (owner)
            {
                case PlayerIndex.One:
                    m_Side = PlayerSide.Left;
                    m_ProtectedArea = m_LeftArea;
                    break;
                case PlayerIndex.Two:
                    m_Side = PlayerSide.Right;
                    m_ProtectedArea = m_RightArea;
                    break;
                case PlayerIndex.Three:
                    m_Side = PlayerSide.Top;
                    m_ProtectedArea = m_TopArea;
                    break;
                case PlayerIndex.Four:
                    m_Side = PlayerSide.Bottom;
                    m_ProtectedArea = m_BottomArea;
                    break;
            }
        }

        private static void ExtractWorld()
        {
            m_GameWorld = Pongout.Instance.GameWorld;
        }

        /// <summary>
        /// True only while the paddle is sitting on its target and counting its post-wait time.
        /// </summary>
        public bool IsWaiting
        {
            get { return m_fPostElapsedTime != Single.MinValue; }
        }

        public float Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        /// <summary>
        /// Read into each command's PreWaitTime, which ExecuteCommand counts down in seconds. Being
        /// reversed lengthens the delay by 0.25 s.
        /// </summary>
        public float ReactionTime
        {
            get
            {
                if (isReversed)
                    return _ReactionTime + REVERSAL_PENALTY;
                return _ReactionTime;
            }
            set { _ReactionTime = value; }
        }
        private float _ReactionTime;

        /// <summary>
        /// Milliseconds to hold still at the start. Update subtracts the frame's millisecond
        /// component and returns early until this reaches zero.
        /// </summary>
        protected float _PreGamePauseTime = 500f;

        /// <summary>
        /// The prediction maps are rebuilt only while no command is active, so a committed move is
        /// not re-aimed mid-flight. The subclass then decides, and the current command is stepped.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (_PreGamePauseTime > 0f)
            {
                _PreGamePauseTime -= gameTime.ElapsedGameTime.Milliseconds;
                return;
            }
            ExtractWorld();
            if (m_CurrentCommand == null)
            {
                InitializeBalls();
                InitializePaddlePowers();
            }
            // Cached for ShouldCycleNext and the on-target tests in ExecuteCommand.
            m_PaddleBounds = Paddle.poly.BoundingBox;
            IntermediateUpdate(gameTime);
            ExecuteCommand(m_CurrentCommand, gameTime);
        }

        /// <summary>
        /// A per-frame state machine. With PreWaitTime 0.3 s, the first frame loads the pre timer
        /// with 0.3 and returns. Later frames subtract frame seconds until the timer drops below
        /// zero; the next frame then marks PreWaitDone and resets the timer. After that the paddle
        /// moves until it overlaps the target, counts post-wait seconds there, and finally cycles
        /// to Next.
        /// </summary>
        private void ExecuteCommand(AIMovementCommand currentCommand, GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (currentCommand != null)
            {
                // The countdown has overshot below zero, so the reaction delay is finished. The
                // MinValue test keeps the idle sentinel from counting as finished.
                if (m_fPreElapsedTime < 0 && m_fPreElapsedTime > Single.MinValue && !m_CurrentCommand.PreWaitDone)
                {
                    m_CurrentCommand.PreWaitDone = true;
                    m_fPreElapsedTime = Single.MinValue;
                }

                if (!m_CurrentCommand.PreWaitDone && m_fPreElapsedTime < 0)
                {
                    m_fPreElapsedTime = m_CurrentCommand.PreWaitTime;
                    return;
                }
                else if (m_fPreElapsedTime > 0)
                {
                    m_fPreElapsedTime -= (gameTime.ElapsedGameTime.Milliseconds / 1000.0f);
                    return;
                }

                // When the command reports it is finished, a release command with queued balls
                // sets leftJoyDown on the paddle. The chain then advances; a null Next makes the
                // next Update rebuild predictions.
                if (m_CurrentCommand.ShouldCycleNext(m_PaddleBounds, m_fPostElapsedTime))
                {
                    if (m_CurrentCommand.ReleaseBall && this.Paddle.BallQueue.Count > 0)
                    {
                        this.Paddle.leftJoyDown = true;
                    }
                    m_CurrentCommand = m_CurrentCommand.Next;
                    m_fPostElapsedTime = Single.MinValue;
                }
                else
                {
                    // On the first frame overlapping the target after the reaction delay, the post
                    // timer starts at this frame's seconds. On later overlapping frames it only
                    // accumulates, and no movement is applied while the paddle is on the target.
                    if (m_CurrentCommand.Target.Intersects(m_PaddleBounds) && m_fPostElapsedTime == Single.MinValue && m_CurrentCommand.PreWaitDone)
                    {
                        m_fPostElapsedTime = 0f;
                        m_fPostElapsedTime += elapsedTime;
                        return;
                    }
                    else if (m_CurrentCommand.Target.Intersects(m_PaddleBounds))
                    {
                        m_fPostElapsedTime += elapsedTime;
                        return;
                    }
                }
                ApplyPaddleMovement(currentCommand, elapsedTime);
            }
        }
        /// <summary>
        /// Takes the normalized direction to the target and keeps only its paddle-axis component,
        /// scaled by max speed, frame seconds and MovementRate. Heading straight down from (18,100)
        /// to (18,300) gives a direction of (0,1), so the paddle moves speed × dt × rate pixels. A
        /// diagonal direction shortens the step by its cosine.
        /// </summary>
        private void ApplyPaddleMovement(AIMovementCommand currentCommand, float timeElapsedSinceUpdate)
        {
            float fMaxPaddleSpeed = Paddle.MAX_PADDLE_SPEED;

            Vector2 dir = currentCommand.Target - Paddle.Position;
            dir.Normalize();

            float fMaxMove = 0.0f;
            switch (m_Side)
            {
                case PlayerSide.Top:
                case PlayerSide.Bottom:
                    fMaxMove = dir.X;
                    break;
                case PlayerSide.Left:
                case PlayerSide.Right:
                    fMaxMove = dir.Y;
                    break;
            }
            fMaxMove *= fMaxPaddleSpeed * timeElapsedSinceUpdate * currentCommand.MovementRate;
            MovePaddle(fMaxMove);
            Paddle.PhysicalInfo.Velocity = dir * fMaxMove;
        }

        /// <summary>
        /// Applies movement only along the paddle's own axis: y for the left and right sides, x for
        /// the top and bottom sides.
        /// </summary>
        protected void MovePaddle(float fMovement)
        {
            switch (m_Side)
            {
                case PlayerSide.Left:
                case PlayerSide.Right:
                    Paddle.moveBy(new Vector2(0, fMovement));
                    break;
                case PlayerSide.Top:
                case PlayerSide.Bottom:
                    Paddle.moveBy(new Vector2(fMovement, 0));
                    break;
            }
        }

        /// <summary>
        /// Collects every PaddlePower among the world's other objects and ray-tests each one
        /// against the strip. Entries sharing the same time and point are kept only once.
        /// </summary>
        private void InitializePaddlePowers()
        {
            m_AffectedPaddlePowers.Clear();
            List<PaddlePower> paddlePowers = new List<PaddlePower>();
            //RetrievePaddlePowers
            foreach (Objects.BaseObject obj in m_GameWorld.OtherObjects)
            {
                PaddlePower pp = obj as PaddlePower;
                if (pp != null)
                    paddlePowers.Add (pp);
                    
            }

            foreach (PaddlePower paddlePower in paddlePowers)
            {

                Vector2 velocityH = paddlePower.PhysicalInfo.Velocity;
                Vector2 currentPositionH = paddlePower.Position;


                float fMinTimeH;
                Vector2 intersectionH;

                if (RayIntersectionCheck(paddlePower, out fMinTimeH, out intersectionH))
                {
                    IntersectionTime itT = new IntersectionTime();
                    itT.Time = fMinTimeH;
                    itT.Position = intersectionH;
                    // An object already inside the strip is rejected twice over: by the Intersects
                    // test, and because RayIntersectionCheck leaves its time at Single.MinValue.
                    // The positive-time test also drops objects whose crossing lies in the past.
                    if (!paddlePower.Position.Intersects(m_ProtectedArea) && fMinTimeH > 0f)
                    {
                        if (!m_AffectedPaddlePowers.ContainsKey(itT))
                            m_AffectedPaddlePowers.Add(itT, paddlePower);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds m_AffectedBalls. A ball with exactly zero spin uses the straight slab test; any
        /// other spin uses the circular-arc prediction.
        /// </summary>
        private void InitializeBalls()
        {
            List<Ball> allBalls = m_GameWorld.Balls;
            m_AffectedBalls.Clear();
            foreach (Ball ball in allBalls)
            {
                Vector2 velocity = ball.PhysicalInfo.Velocity;
                Vector2 currentPosition = ball.Position;

                if (ball.PhysicalInfo.Spin == 0.0f)
                {
                    float fMinTime;
                    Vector2 intersection;
                    if (RayIntersectionCheck(ball, out fMinTime, out intersection))
                    {
                        IntersectionTime it = new IntersectionTime();
                        it.Time = fMinTime;
                        it.Position = intersection;
                        if (!ball.Position.Intersects(m_ProtectedArea) && fMinTime > 0f)
                        {
                            if (!m_AffectedBalls.ContainsKey(it))
                                m_AffectedBalls.Add(it, ball);
                        }

                    }
                }
                else
                {
                    float horizPlanePos;
                    bool isPlaneHoriz;
                    findCollisionPlane(out horizPlanePos, out isPlaneHoriz);
                    Vector2 intersection;
                    float fMinTime;
                    if (CurvedRayIntersectionCheck(ball, horizPlanePos, isPlaneHoriz, out fMinTime, out intersection))
                    {
                        if (m_ProtectedArea.Contains((int)intersection.X, (int)intersection.Y))
                        {
                            IntersectionTime it = new IntersectionTime();
                            it.Time = fMinTime;
                            it.Position = intersection;
                            m_AffectedBalls.Add(it, ball);
                        }

                    }

                }
            }
        }



        /// <summary>
        /// Slab method. The entry time is the largest per-axis entry time and the exit time the
        /// smallest per-axis exit time, and the path misses if entry exceeds exit. For example, a
        /// ball at (200,300) with velocity (-100,0) against the left strip (x 0 to 36) gives times
        /// 1.64 and 2. Y is within 63 to 513, so the crossing point is (36,300) at time 1.64, in
        /// the velocity's time units.
        /// </summary>
        private bool RayIntersectionCheck(BaseObject obj, out float fMinTime, out Vector2 intersection)
        {
            Vector2 velocity = obj.PhysicalInfo.Velocity;
            Vector2 currentPosition = obj.Position;


            fMinTime = Single.MinValue;
            float fMaxTime = Single.MaxValue;

            // Already inside: returns the current position with the time left at Single.MinValue,
            // which both callers filter out with their positive-time test.
            if (currentPosition.Intersects(m_ProtectedArea))
            {
                intersection = currentPosition;
                return true;
            }

            // Motion parallel to this axis can only hit if the position already lies between the
            // strip's edges on that axis.
            if (Math.Abs(velocity.X) < Single.Epsilon)
            {
                if (currentPosition.X < m_ProtectedArea.Left || currentPosition.X > m_ProtectedArea.Right)
                {
                    intersection = Vector2.Zero;
                    return false;
                }
            }
            else
            {
                float fInvDir = 1.0f / velocity.X;
                float fTime1 = ((float)m_ProtectedArea.Left - currentPosition.X) * fInvDir;
                float fTime2 = ((float)m_ProtectedArea.Right - currentPosition.X) * fInvDir;
                if (fTime1 > fTime2)
                {
                    float temp = fTime2;
                    fTime2 = fTime1;
                    fTime1 = temp;
                }

                fMinTime = Math.Max(fMinTime, fTime1);
                fMaxTime = Math.Min(fMaxTime, fTime2);

                if (fMinTime > fMaxTime)
                {
                    intersection = Vector2.Zero;
                    return false;
                }
            }

            if (Math.Abs(velocity.Y) < Single.Epsilon)
            {
                if (currentPosition.Y < m_ProtectedArea.Top || currentPosition.Y > m_ProtectedArea.Bottom)
                {
                    intersection = Vector2.Zero;
                    return false;
                }
            }
            else
            {
                float fInvDir = 1.0f / velocity.Y;
                float fTime1 = ((float)m_ProtectedArea.Top - currentPosition.Y) * fInvDir;
                float fTime2 = ((float)m_ProtectedArea.Bottom - currentPosition.Y) * fInvDir;
                if (fTime1 > fTime2)
                {
                    float temp = fTime2;
                    fTime2 = fTime1;
                    fTime1 = temp;
                }

                fMinTime = Math.Max(fMinTime, fTime1);
                fMaxTime = Math.Min(fMaxTime, fTime2);

                if (fMinTime > fMaxTime)
                {
                    intersection = Vector2.Zero;
                    return false;
                }
            }

            // Entry point along the straight path. It can be at a negative time when the object is
            // moving away from the strip.
            intersection = currentPosition + velocity * fMinTime;
            return true;
        }


        /// <summary>
        /// Treats spin as angular speed, so the ball follows a circle of radius speed/|spin|; the
        /// 6.28 factors cancel out. For example, speed 200 and spin 2 give a period of 3.14, a path
        /// length of 628 and a radius of 100. The circle's center lies one radius from the ball
        /// along the perpendicular, on the side set by the spin's sign.
        /// </summary>
        private bool CurvedRayIntersectionCheck(Ball ball, float planePos, bool isHoriz, out float fMinTime, out Vector2 intersection)
        {
            Vector2 velocity = ball.PhysicalInfo.Velocity;
            Vector2 ballCenter = ball.poly.CenterPoint;
            float spin = ball.PhysicalInfo.Spin;

            float period = Math.Abs(6.28f / spin);
            float distance = period * velocity.Length();
            float radius = distance / 6.28f;

            //find perpendical vector to velocity
            Vector2 perp = new Vector2(velocity.Y, -velocity.X);
            if (spin < 0)
                perp *= -1;
            perp.Normalize();

            //circle center is in the direction of perp of the radius
            Vector2 circleCenter = ballCenter - perp * radius;

            //find the 2 intersections
            Vector2 firstIntersection = Vector2.Zero;
            Vector2 secondIntersection = Vector2.Zero;
            // Horizontal line y = planePos. For center (100,100), radius 50 and plane 130,
            // asin(0.6) gives cos 0.8, so x = 140; the second crossing mirrors it about the center
            // at x = 60. If the circle never reaches the line, the result is false with time -1.
            if (isHoriz)
            {
                if (circleCenter.Y + radius >= planePos && circleCenter.Y - radius <= planePos)
                {
                    float y = planePos;
                    float theta = (float)Math.Asin((y - circleCenter.Y) / radius);
                    float x = (float)Math.Cos(theta);
                    x *= radius;
                    x += circleCenter.X;
                    firstIntersection.X = x;
                    firstIntersection.Y = y;
                    secondIntersection.X = x - (2 * (x - circleCenter.X));
                    secondIntersection.Y = y;
                }
                else
                {
                    fMinTime = -1;
                    intersection = Vector2.Zero;
                    return false;
                }
            }
            else
            {
                // Vertical line x = planePos. Acos yields an angle from 0 to π, so sin is never
                // negative; the first crossing is at or below the center's y and the second is
                // mirrored above it.
                if (circleCenter.X + radius >= planePos && circleCenter.X - radius <= planePos)
                {
                    float x = planePos;
                    float theta = (float)Math.Acos((x - circleCenter.X) / radius);
                    float y = (float)Math.Sin(theta);
                    y *= radius;
                    y += circleCenter.Y;
                    firstIntersection.X = x;
                    firstIntersection.Y = y;
                    secondIntersection.X = x;
                    secondIntersection.Y = y - (2 * (y - circleCenter.Y));
                }
                else
                {
                    fMinTime = -1;
                    intersection = Vector2.Zero;
                    return false;
                }
            }

            Vector2 ballCircleVec = ballCenter - circleCenter;
            Vector2 firstCircleVec = firstIntersection - circleCenter;
            Vector2 secondCircleVec = secondIntersection - circleCenter;

            // The dot product gives the unsigned angle from 0 to π between the ball's radius
            // vector and each crossing's radius vector. Dividing by |spin| turns that angle into
            // time, and the nearer crossing in time is returned.
            float firstArcLength = (float)Math.Acos((ballCircleVec.X * firstCircleVec.X + ballCircleVec.Y * firstCircleVec.Y) /
                                                (ballCircleVec.Length() * firstCircleVec.Length()));

            float secondArcLength = (float)Math.Acos((ballCircleVec.X * secondCircleVec.X + ballCircleVec.Y * secondCircleVec.Y) /
                                                (ballCircleVec.Length() * secondCircleVec.Length()));

            float fFirstTime = Math.Abs(firstArcLength / spin);
            float fSecondTime = Math.Abs(secondArcLength / spin);

            fMinTime = fFirstTime;
            intersection = firstIntersection;
            if (fSecondTime < fFirstTime)
            {
                fMinTime = fSecondTime;
                intersection = secondIntersection;
            }

            return true;
        }

        private void findCollisionPlane(out float planePos, out bool isHoriz)
        {
            switch (myPlayer)
            {
                case PlayerIndex.One:
                    planePos = m_ProtectedArea.Right - 2;
                    isHoriz = false;
                    break;
                case PlayerIndex.Two:
                    planePos = m_ProtectedArea.Left + 2;
                    isHoriz = false;
                    break;
                case PlayerIndex.Three:
                    planePos = m_ProtectedArea.Bottom - 2;
                    isHoriz = true;
                    break;
                case PlayerIndex.Four:
                    planePos = m_ProtectedArea.Top + 2;
                    isHoriz = true;
                    break;
                default:
                    planePos = -1500000f;
                    isHoriz = true;
                    break;
            }
        }

        #region IUpdateable Members


        public bool Enabled
        {
            get { return m_bEnabled; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion



        public PlayerSide Side
        {
            get { return m_Side; }
        }


        public Rectangle ProtectedArea
        {
            get
            {
                return m_ProtectedArea;
            }
        }

        /// <summary>
        /// Lifts a scalar onto the paddle's axis: (v,0) for the top and bottom sides, (0,v) for the
        /// left and right sides. An unset side yields the zero vector.
        /// </summary>
        protected Vector2 AxisInVector(float fValue)
        {
            Vector2 change = new Vector2();
            switch (m_Side)
            {
                case PlayerSide.Top:
                case PlayerSide.Bottom:
                    change = new Vector2(fValue, 0.0f);
                    break;
                case PlayerSide.Left:
                case PlayerSide.Right:
                    change = new Vector2(0.0f, fValue);
                    break;
            }

            return change;
        }

        /// <summary>
        /// Inverse of AxisInVector: reads x for the top and bottom sides and y for the left and
        /// right sides, returning 0 for an unset side.
        /// </summary>
        protected float AxisValue(Vector2 value)
        {
            float axisValue = 0.0f;
            switch (m_Side)
            {
                case PlayerSide.Top:
                case PlayerSide.Bottom:
                    axisValue = value.X;
                    break;
                case PlayerSide.Left:
                case PlayerSide.Right:
                    axisValue = value.Y;
                    break;
            }

            return axisValue;
        }

        /// <summary>
        /// A null sender or no command does nothing. A command with no Object, meaning a
        /// ball-release command, is dropped by any ball's notice; otherwise the command is dropped
        /// only if it tracks this ball.
        /// </summary>
        public void ReleaseCommand(Ball sender)
        {
            if (sender != null && m_CurrentCommand != null)
            {
                if (m_CurrentCommand.Object == null)
                {
                    m_CurrentCommand = null;
                    return;
                }
                if (m_CurrentCommand.Object.Equals(sender))
                    m_CurrentCommand = null;
            }
        }

        public void ReleaseCommand(PaddlePower sender)
        {
            // A current command with no object (a ball release) is kept.
            if (sender != null && m_CurrentCommand != null && m_CurrentCommand.Object != null && m_CurrentCommand.Object.Equals(sender))
                m_CurrentCommand = null;
        }

        /// <summary>
        /// Acts only when the target has no power on it, and for a smoke screen only when the
        /// target is not already smoked. It records the power's list position, which IndexOf
        /// returns as -1 if absent, and sets the face-button flag picked by the target's index: One
        /// X, Two B, Three Y, Four A. It returns false only when those conditions block it.
        /// </summary>
        protected virtual bool usePaddlePower(PaddlePower power, Player player)
        {
            if (!player.PaddlePowerOnMe)
            {
                if (power.Type == PADDLE_POWER_TYPE.SmokeScreen)
                {


                    if (!player.isSmokeScreen)
                    {
                        activePPIndex = this.StoredPowers.IndexOf (power);
                        switch (player.myPlayer)
                        {
                            case PlayerIndex.One:
                                Paddle.XButton = true;
                                break;
                            case PlayerIndex.Two:
                                Paddle.BButton = true;
                                break;
                            case PlayerIndex.Three:
                                Paddle.YButton = true;
                                break;
                            case PlayerIndex.Four:
                                Paddle.AButton = true;
                                break;
                        }
                        return true;
                    }
                }
                else
                {
                    activePPIndex = this.StoredPowers.IndexOf (power);
                    switch (player.myPlayer)
                    {
                        case PlayerIndex.One:
                            Paddle.XButton = true;
                            break;
                        case PlayerIndex.Two:
                            Paddle.BButton = true;
                            break;
                        case PlayerIndex.Three:
                            Paddle.YButton = true;
                            break;
                        case PlayerIndex.Four:
                            Paddle.AButton = true;
                            break;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each of 13 lanes, records the first non-empty brick met from this side's edge, or
        /// Empty if the lane has none. The Right and Bottom scans start at index 13, so the map
        /// must have at least 14 cells along that axis.
        /// </summary>
        public void fillFirstBrickList()
        {
            switch (m_Side)
            {
                case PlayerSide.Left:
                    // The left and top scans stop at index 12, while the right and bottom scans
                    // start at 13. m_FirstBricks[13] is never written here and keeps its earlier
                    // value.
                    for (int i = 0; i < 13; i++)
                    {
                        Brick_Map_Type t = Brick_Map_Type.Empty;
                        for (int x = 0; x < 13; x++)
                        {
                            if (m_GameWorld.BrickMap[x, i] != Brick_Map_Type.Empty)
                            {
                                t = m_GameWorld.BrickMap[x, i];
                                break;
                            }
                        }
                        m_FirstBricks[i] = t;
                    }
                    break;
                case PlayerSide.Right:
                    for (int i = 0; i < 13; i++)
                    {
                        Brick_Map_Type t = Brick_Map_Type.Empty;
                        for (int x = 13; x >= 0; x--)
                        {
                            if (m_GameWorld.BrickMap[x, i] != Brick_Map_Type.Empty)
                            {
                                t = m_GameWorld.BrickMap[x, i];
                                break;
                            }
                        }
                        m_FirstBricks[i] = t;
                    }
                    break;
                case PlayerSide.Top:
                    for (int i = 0; i < 13; i++)
                    {
                        Brick_Map_Type t = Brick_Map_Type.Empty;
                        for (int x = 0; x < 13; x++)
                        {
                            if (m_GameWorld.BrickMap[i, x] != Brick_Map_Type.Empty)
                            {
                                t = m_GameWorld.BrickMap[i, x];
                                break;
                            }
                        }
                        m_FirstBricks[i] = t;
                    }
                    break;
                case PlayerSide.Bottom:
                    for (int i = 0; i < 13; i++)
                    {
                        Brick_Map_Type t = Brick_Map_Type.Empty;
                        for (int x = 13; x >= 0; x--)
                        {
                            if (m_GameWorld.BrickMap[i, x] != Brick_Map_Type.Empty)
                            {
                                t = m_GameWorld.BrickMap[i, x];
                                break;
                            }
                        }
                        m_FirstBricks[i] = t;
                    }
                    break;
            }
        }

        /// <summary>
        /// Weighted draw over all 14 entries. Next(1, total+1) returns 1 to total, and weights are
        /// subtracted in order until the remainder is at most zero. With weights 3, 7, … a draw of
        /// 9 leaves 6 and then -1, so lane 1 is chosen. Lane 7 is returned only when every weight
        /// is zero.
        /// </summary>
        public int selectARowToReleaseTo()
        {
            int[] weight = new int[14];
            int totalWeight = 0;
            for (int i = 0; i < m_FirstBricks.Length; i++)
            {
                switch (m_FirstBricks[i])
                {
                    case Brick_Map_Type.BaddleBlock:
                        weight[i] = BADDLE_BLOCK_WEIGHT;
                        totalWeight += BADDLE_BLOCK_WEIGHT;
                        break;
                    case Brick_Map_Type.BasicBrick:
                        weight[i] = BASIC_BRICK_WEIGHT;
                        totalWeight += BASIC_BRICK_WEIGHT;
                        break;
                    case Brick_Map_Type.Empty:
                        weight[i] = EMPTY_WEIGHT;
                        totalWeight += EMPTY_WEIGHT;
                        break;
                    case Brick_Map_Type.Invunerable:
                        weight[i] = INVUNERABLE_WEIGHT;
                        totalWeight += INVUNERABLE_WEIGHT;
                        break;
                    case Brick_Map_Type.Obstacle:
                        weight[i] = OBSTACLE_WEIGHT;
                        totalWeight += OBSTACLE_WEIGHT;
                        break;
                    case Brick_Map_Type.PaddlePower:
                        weight[i] = PADDLE_POWER_WEIGHT;
                        totalWeight += PADDLE_POWER_WEIGHT;
                        break;
                    case Brick_Map_Type.TwoTriangles:
                        weight[i] = TWO_TRI_WEIGHT;
                        totalWeight += TWO_TRI_WEIGHT;
                        break;
                }
            }

            int bestRow = m_Random.Next(1, totalWeight + 1);
            for (int i = 0; i < weight.Length; i++)
            {
                bestRow -= weight[i];
                if (bestRow <= 0)
                    return i;
            }
            return 7;
        }

        /// <summary>
        /// Aims at the strip's center with PreWaitDone already set, so the move starts at once with
        /// no reaction delay.
        /// </summary>
        protected AIMovementCommand CenterPaddle()
        {
            return new AIMovementCommand(RectangleCenter) { PreWaitDone = true };
        }

        /// <summary>
        /// Builds a window of half the paddle's length on each side of startPos along the axis,
        /// clamped to the strip. A uniform draw u counts as a hit if it is below accuracy, and the
        /// aim is then lerped across the window by u/accuracy. With accuracy 0.1 and u 0.05 that
        /// lands at the window's center. Under smoke screen the default accuracy drops to -0.15, so
        /// every aim misses.
        /// </summary>
        protected Vector2 adjustTargetPosition(Vector2 startPos)
        {
            float accuracy = _Accuracy;
            if (this.isSmokeScreen)
            {
                accuracy -= SMOKE_SCREEN_PENALTY;
            }
            float moveAccurate = (float)m_Random.NextDouble();
            Vector2 lowLimit = startPos;
            Vector2 highLimit = startPos;

            switch (m_Side)
            {
                case PlayerSide.Bottom:
                case PlayerSide.Top:
                    lowLimit.X -= Paddle.Width / 2f;
                    highLimit.X += Paddle.Width / 2f;
                    if (lowLimit.X < m_ProtectedArea.Left)
                        lowLimit.X = m_ProtectedArea.Left;
                    if (highLimit.X > m_ProtectedArea.Right)
                        highLimit.X = m_ProtectedArea.Right;
                    break;

                case PlayerSide.Left:
                case PlayerSide.Right:
                    lowLimit.Y -= Paddle.Height / 2f;
                    highLimit.Y += Paddle.Height / 2f;
                    if (lowLimit.Y < m_ProtectedArea.Top)
                        lowLimit.Y = m_ProtectedArea.Top;
                    if (highLimit.Y > m_ProtectedArea.Bottom)
                        highLimit.Y = m_ProtectedArea.Bottom;
                    break;
            }

            if (moveAccurate < accuracy)
            {
                float lerpVal = moveAccurate / accuracy;
                return Vector2.Lerp(lowLimit, highLimit, lerpVal);
            }
            else
            {
                // A 50/50 draw picks the low or high side. The aim becomes a random integer
                // between the strip's edge and that side of the window.
                float sideOfMiss = (float)m_Random.NextDouble();
                if (sideOfMiss <= 0.5)
                {
                    switch (m_Side)
                    {
                        case PlayerSide.Bottom:
                        case PlayerSide.Top:
                            startPos.X = m_Random.Next(m_ProtectedArea.Left, (int)lowLimit.X);
                            break;
                        case PlayerSide.Left:
                        case PlayerSide.Right:
                            startPos.Y = m_Random.Next(m_ProtectedArea.Top, (int)lowLimit.Y);
                            break;
                    }
                }
                else {

                    switch (m_Side)
                    {
                        case PlayerSide.Bottom:
                        case PlayerSide.Top:
                            startPos.X = m_Random.Next((int)highLimit.X, m_ProtectedArea.Right);
                            break;
                        case PlayerSide.Left:
                        case PlayerSide.Right:
                            startPos.Y = m_Random.Next((int)highLimit.Y, m_ProtectedArea.Bottom);
                            break;
                    }
                }
                // On a miss, the paddle aims at a random point beside the window, on a random side.
                return startPos;
            }
        }

        /// <summary>
        /// Candidates are players One to Four, skipping this player, missing players and anyone
        /// already under a power. A random stored power is picked, then its target is chosen.
        /// BallSteal targets the owner of the most balls, SlowMo the highest score, Reversal the
        /// largest totalMovement, and SmokeScreen a random candidate. On ties the earliest
        /// candidate is kept, and other power types fire nothing.
        /// </summary>
        protected void tryUsingAPaddlePower()
        {
            if (StoredPowers.Count <= 0)
                return;
            List<Player> validTargets = new List<Player>();
            for (int i = 0; i < 4; i++)
            {
                Player p = m_GameWorld.getPlayer((PlayerIndex)i);
                if (p != null && p != this && !p.PaddlePowerOnMe)
                {
                    validTargets.Add(p);
                }
            }
            if (validTargets.Count <= 0)
                return;

            PaddlePower usePower = null;
            Player target = null;
            int paddlePowerIndex = m_Random.Next(0, StoredPowers.Count);
            usePower = StoredPowers[paddlePowerIndex];
            switch (usePower.Type)
            {
                case PADDLE_POWER_TYPE.BallSteal:
                    target = validTargets[0];
                    foreach (Player p in validTargets)
                    {
                        if (getBallCount(target) < getBallCount(p))
                        {
                            target = p;
                        }
                    }
                    break;

                case PADDLE_POWER_TYPE.SlowMo:
                    target = validTargets[0];
                    foreach (Player p in validTargets)
                    {
                        if (p.score > target.score)
                            target = p;
                    }
                    break;

                case PADDLE_POWER_TYPE.Reversal:
                    target = validTargets[0];
                    foreach (Player p in validTargets)
                    {
                        if (p.totalMovement > target.totalMovement)
                            target = p;
                    }
                    break;

                case PADDLE_POWER_TYPE.SmokeScreen:
                    int targetIndex = m_Random.Next(0, validTargets.Count);
                    target = validTargets[targetIndex];

                    break;
            }
            if (target != null && usePower != null)
            {
                usePaddlePower(usePower, target);
            }
        }

        /// <summary>
        /// Counts balls in the current world whose Owner is exactly p.
        /// </summary>
        protected int getBallCount(Player p)
        {
            int count = 0;
            foreach (Ball b in Pongout.Instance.GameWorld.Balls)
            {
                if (b.Owner == p)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Order of steps: jitter the aim, shift it 51 px along the axis with GetCenterOffset, and
        /// pass the command through EnsureTarget. The dwell time comes from the jittered point,
        /// before the shift. The ball is stored so ReleaseCommand can cancel the command.
        /// closestBall must hold a value, since reading .Value on an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        protected AIMovementCommand SetCommand(KeyValuePair<IntersectionTime, Ball>? closestBall, Vector2 targetPosition)
        {
            targetPosition = adjustTargetPosition(targetPosition);

            AIMovementCommand moveCommand = new AIMovementCommand(targetPosition);

            float distToCenter = GetCenterOffset(targetPosition);
            moveCommand.Target += AxisInVector(distToCenter);
            moveCommand.EnsureTarget(this);

            float postWaitTime = GetPostWaitTime(moveCommand, targetPosition, closestBall);
            moveCommand.PostWaitTime = postWaitTime;
            moveCommand.Object = closestBall.Value.Value;
            moveCommand.PreWaitTime = ReactionTime;

            return moveCommand;
        }

        /// <summary>
        /// Same steps as the ball overload, with the paddle power stored as the command's Object;
        /// closestPP must hold a value.
        /// </summary>
        protected AIMovementCommand SetCommand(KeyValuePair<IntersectionTime, PaddlePower>? closestPP, Vector2 targetPosition)
        {
            targetPosition = adjustTargetPosition(targetPosition);

            AIMovementCommand moveCommand = new AIMovementCommand(targetPosition);

            float distToCenter = GetCenterOffset(targetPosition);
            moveCommand.Target += AxisInVector(distToCenter);
            moveCommand.EnsureTarget(this);

            float postWaitTime = GetPostWaitTime(moveCommand, targetPosition, closestPP);
            moveCommand.PostWaitTime = postWaitTime;
            moveCommand.Object = closestPP.Value.Value;
            moveCommand.PreWaitTime = ReactionTime;

            return moveCommand;
        }

        /// <summary>
        /// Lane centers sit two brick widths in from the origin, so lane 3 aims at 5.5 brick widths
        /// along the axis. The other coordinate is the paddle's current center. The command has no
        /// Object, which lets any ball's ReleaseCommand cancel it while paddle-power notices leave
        /// it alone, and it is installed directly as the current command.
        /// </summary>
        protected void ReleaseBallAt(int target)
        {
            Vector2 targetPos = Vector2.Zero;
            switch (m_Side)
            {
                case PlayerSide.Bottom:
                case PlayerSide.Top:
                    targetPos.X = Brick.WIDTH * 2 + (Brick.WIDTH * target) + Brick.WIDTH/2;
                    targetPos.Y = Paddle.poly.CenterPoint.Y;
                    break;

                case PlayerSide.Left:
                case PlayerSide.Right:
                    targetPos.Y = Brick.WIDTH * 2 + (Brick.WIDTH * target) + Brick.WIDTH/2;
                    targetPos.X = Paddle.poly.CenterPoint.X;
                    break;
            }

            AIMovementCommand moveCommand = new AIMovementCommand(targetPos);

            float distToCenter = GetCenterOffset(targetPos);
            moveCommand.Target += AxisInVector(distToCenter);
            moveCommand.EnsureTarget(this);

            float postWaitTime = 0;
            moveCommand.PostWaitTime = postWaitTime;
            moveCommand.Object = null;
            moveCommand.PreWaitTime = ReactionTime;
            moveCommand.ReleaseBall = true;
            m_CurrentCommand = moveCommand;
        }

        /// <summary>
        /// Time for the ball to reach the point minus time for the paddle to get there, floored at
        /// 0. For example, a ball 300 px away at 200 px/s takes 1.5 s, and a paddle 100 px away at
        /// 100 px/s takes 1 s, so the paddle waits 0.5 s.
        /// </summary>
        protected float GetPostWaitTime(AIMovementCommand command, Vector2 targetPosition, KeyValuePair<IntersectionTime, Ball>? closestBall)
        {
            if (!closestBall.HasValue)
                return 0;
            Ball nextBall = closestBall.Value.Value;
            float ballTimeToPos = Vector2.Distance(nextBall.Position, targetPosition);
            ballTimeToPos /= nextBall.PhysicalInfo.Velocity.Length();

            float myTimeToPos = Vector2.Distance(Paddle.Position, targetPosition);
            myTimeToPos /= command.MovementRate * Paddle.MAX_PADDLE_SPEED;

            float time = ballTimeToPos - myTimeToPos;
            if (time <= 0)
                return 0;
            return time;
        }

        /// <summary>
        /// Same arithmetic as the ball overload, using the power's distance and speed; no value
        /// means no wait.
        /// </summary>
        protected float GetPostWaitTime(AIMovementCommand command, Vector2 targetPosition, KeyValuePair<IntersectionTime, PaddlePower>? closestPP)
        {
            if (!closestPP.HasValue)
                return 0;
            PaddlePower nextPower = closestPP.Value.Value;
            float powerTimeToPos = Vector2.Distance(nextPower.Position, targetPosition);
            powerTimeToPos /= nextPower.PhysicalInfo.Velocity.Length();


            float myTimeToPos = Vector2.Distance(Paddle.Position, targetPosition);
            myTimeToPos /= command.MovementRate * Paddle.MAX_PADDLE_SPEED;

            float time = powerTimeToPos - myTimeToPos;
            if (time <= 0)
                return 0;
            return time;
        }

        /// <summary>
        /// Returns -51 when the target lies before the paddle center on the axis and +51 when it
        /// lies after. An exact match is treated like the before case. For example, a paddle center
        /// at y 200 and a target at 300 give +51.
        /// </summary>
        protected float GetCenterOffset(Vector2 targetPosition)
        {
            float paddleAxis = AxisValue(Paddle.Center);
            float targetAxis = AxisValue(targetPosition);

            float distanceToCenter = 0;
            if (targetAxis < paddleAxis)
            {
                distanceToCenter -= 51f;
            }
            else if (targetAxis > paddleAxis)
            {
                distanceToCenter += 51f;
            }
            else
            {
                distanceToCenter -= 51f;
            }

            return distanceToCenter;
        }

        /// <summary>
        /// Picks the prediction whose crossing point is nearest the paddle center, skipping balls
        /// already inside the strip. The result is empty when there is no candidate.
        /// </summary>
        protected KeyValuePair<IntersectionTime, Ball>? GetClosestBall()
        {
            KeyValuePair<IntersectionTime, Ball>? closestBall = new KeyValuePair<IntersectionTime, Ball>?();
            float closestDistance = float.MaxValue;
            float distance;
            Vector2 paddleCenter = Paddle.Center;
            foreach (KeyValuePair<IntersectionTime, Ball> ballTime in m_AffectedBalls)
            {
                distance = Vector2.Distance(paddleCenter, ballTime.Key.Position);
                if (distance < closestDistance)
                {
                    if (!ballTime.Value.Position.Intersects(m_ProtectedArea))
                    {
                        closestBall = ballTime;
                        closestDistance = distance;
                    }
                }
            }
            return closestBall;
        }

        /// <summary>
        /// Same nearest-crossing choice as GetClosestBall, applied to the paddle-power predictions.
        /// </summary>
        protected KeyValuePair<IntersectionTime, PaddlePower>? GetClosestPaddlePower()
        {
            KeyValuePair<IntersectionTime, PaddlePower>? closestPP = new KeyValuePair<IntersectionTime, PaddlePower>?();
            float closestDistance = float.MaxValue;
            float distance;
            Vector2 paddleCenter = Paddle.Center;
            foreach (KeyValuePair<IntersectionTime, PaddlePower> powerTime in m_AffectedPaddlePowers)
            {
                distance = Vector2.Distance(paddleCenter, powerTime.Key.Position);
                if (distance < closestDistance)
                {
                    if (!powerTime.Value.Position.Intersects(m_ProtectedArea))
                    {
                        closestPP = powerTime;
                        closestDistance = distance;
                    }
                }
            }
            return closestPP;
        }

        /* Class Data */
        protected Rectangle m_PaddleBounds;
        /// <summary>
        /// Set once in the constructor from the strip's center; RectangleCenter is the same value
        /// lifted onto the axis by AxisInVector.
        /// </summary>
        protected float AxisCenter {get;set;}
        protected Vector2 RectangleCenter {get; set;}

        /// <summary>
        /// Filled by fillFirstBrickList and read by selectARowToReleaseTo, which weighs all 14
        /// entries.
        /// </summary>
        protected Brick_Map_Type[] m_FirstBricks;
        protected System.Random m_Random;
    }
}
