#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Pongout.StateManager
{
    /// <summary>
    /// One layer of the screen stack kept by the ScreenManager. A screen moves on and off over its
    /// transition times, is hidden while a non-popup screen covers it, and leaves the stack through
    /// ExitScreen.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        bool isPopup;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// 0 is fully on and 1 fully off; a new screen starts off.
        /// </summary>
        float transitionPosition = 1;
        ScreenState screenState = ScreenState.TransitionOn;
        bool isExiting;
        bool otherScreenHasFocus;
        ScreenManager screenManager;
        PlayerIndex? controllingPlayer;

        #endregion

        #region Properties

        /// <summary>
        /// A popup lets the screens below it stay on: they are not told they are covered.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        /// <summary>
        /// How long the screen takes to move on. Zero puts it on at its first update.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }


        /// <summary>
        /// How long the screen takes to move off. Zero makes ExitScreen remove it at once.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }


        /// <summary>
        /// Where the transition stands, from 0 (fully on) to 1 (fully off).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
        }


        /// <summary>
        /// The transition as an alpha value, from 255 (fully on) to 0 (fully off).
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }


        /// <summary>
        /// Set by Update from the transition and the flags the ScreenManager passes in.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
        }


        /// <summary>
        /// True once ExitScreen has been called on a screen with a transition off time; the
        /// screen then moves off and removes itself. The ScreenManager clears it when the screen
        /// is added.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            internal set { isExiting = value; }
        }


        /// <summary>
        /// True while the screen has the focus and is on or moving on.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }


        /// <summary>
        /// The manager this screen belongs to, set by ScreenManager.AddScreen.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }


        /// <summary>
        /// The player whose input this screen reads, or null to read every player.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Called by the ScreenManager when the screen is added (or when the manager loads its own
        /// content).
        /// </summary>
        public virtual void LoadContent() { }


        /// <summary>
        /// Called by the ScreenManager when the screen is removed.
        /// </summary>
        public virtual void UnloadContent() { }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transition. An exiting screen moves off and then removes itself; a covered one
        /// moves off and stays hidden; any other moves on and becomes active. The ScreenManager
        /// calls it on every screen, every frame.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting || coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    screenState = ScreenState.Hidden;

                    if (isExiting)
                        ScreenManager.RemoveScreen(this);
                }
            }
            else
            {
                if (UpdateTransition(gameTime, transitionOnTime, 0))
                    screenState = ScreenState.TransitionOn;
                else
                    screenState = ScreenState.Active;
            }
        }


        /// <summary>
        /// Moves the transition position towards target (0 or 1) by this frame's share of time.
        /// Returns false once the target is reached; a zero time reaches it at once.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, float target)
        {
            float step = 1;

            if (time != TimeSpan.Zero)
                step = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            if (Math.Abs(target - transitionPosition) <= step)
            {
                transitionPosition = target;
                return false;
            }

            transitionPosition += (target > transitionPosition) ? step : -step;
            return true;
        }


        /// <summary>
        /// Reads input. The ScreenManager calls it only on the topmost screen that is on or moving
        /// on, and only while the game window is active.
        /// </summary>
        public virtual void HandleInput(InputState input) { }


        /// <summary>
        /// Draws the screen. The ScreenManager skips hidden screens.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the screen to go away: it moves off over TransitionOffTime and then removes
        /// itself, or is removed at once when that time is zero.
        /// </summary>
        public void ExitScreen()
        {
            if (transitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }

        #endregion
    }
}
