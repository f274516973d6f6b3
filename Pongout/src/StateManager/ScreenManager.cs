#region Using Statements
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Pongout.Sound;
using Pongout.Screens;
#endregion

namespace Pongout.StateManager
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        SpriteBatch spriteBatch;
        public SpriteFont font;
        public static Texture2D blankTexture;

        bool isInitialized;
        bool traceEnabled;

        #endregion

        #region Properties


        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }


        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }


        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("menufont");
            blankTexture = content.Load<Texture2D>("blank");
            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        #endregion

        #region Update and Draw

        // A Collection of all the screens
        List<GameScreen> screens = new List<GameScreen>();
        // A temp Collection of all the screens that still need to be updated
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        // A Wrapper of all the inputState
        InputState input = new InputState();

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // Starts true when the game window is inactive, so no screen gets input while the game
            // is in the background.
            bool otherScreenHasFocus = !Game.IsActive;
            // Becomes true once an active non-popup screen has been updated, and stays true for
            // every screen below it.
            bool coveredByOtherScreen = false;
            GameScreen screenToUpdate;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                screenToUpdate = screensToUpdate[screensToUpdate.Count - 1];
                // Popping from the end walks the copy from topmost to bottom, so the first active
                // screen found is the one on top.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);
                // Update the screen.
                screenToUpdate.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Screens that are transitioning off or hidden never get input and never cover the
                // screens below them.
                if (screenToUpdate.ScreenState == ScreenState.TransitionOn ||
                    screenToUpdate.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screenToUpdate.HandleInput(input);

                        // Set even when the game is inactive, so at most one screen handles input
                        // per frame.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screenToUpdate.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draws from bottom to top, so later screens paint over earlier ones.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="controllingPlayer"></param>
        
        public void AddScreen( GameScreen screen, PlayerIndex? controllingPlayer )
        {
			// Every screen except the background plays the menu change cue when it is added.
			if (screen.GetType() != typeof(BackgroundScreen))
			{
				SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("menuChange");
			}
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Clears the exiting flag so a screen that was exited earlier can be added again.
            screen.IsExiting = false;

            // Before Initialize, content is loaded later by LoadContent for every screen already
            // in the list.
            if ( isInitialized )
                screen.LoadContent();

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen( GameScreen screen )
        {
            if ( isInitialized )
                screen.UnloadContent();

            screens.Remove(screen);
            // Also removed from the working copy, so a screen removed while Update is running is
            // not updated later in the same frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack( int alpha )
        {
            // Covers the whole viewport; alpha 0 draws nothing visible and 255 is fully black, and
            // values outside 0 to 255 wrap when cast to byte.
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));
            spriteBatch.End();
        }


        #endregion
    }
}
