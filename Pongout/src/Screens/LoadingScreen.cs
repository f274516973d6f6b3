using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;
using Pongout.Screens;
using Pongout.Objects;
using SpriteSheetRuntime;

namespace Pongout.Screens
{
    /// <summary>
    /// Waits until every other screen has gone and the animation has come back to its start frame,
    /// then swaps itself for the screens it was given.
    /// </summary>
    class LoadingScreen : GoodMenuScreen
    {
        bool loadingIsSlow;
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;
        AnimatedObject loadAnim;
        Texture2D bg;

        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0);
            TransitionOffTime = TimeSpan.FromSeconds(0);
        }

        /// <summary>
        /// Every current screen is asked to exit first; the load itself waits until Draw sees this
        /// screen alone.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            LoadingScreen loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            SpriteSheet sheet = screenContent.Load<SpriteSheet>("GUI\\Loading\\LoadAni");
            Vector2 loc;
            loc = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            loc = loc / 2;
            // Centres the animation on the viewport by its first frame's size.
            loc.X = loc.X - (sheet.SourceRectangle(0).Width / 2);
            loc.Y = loc.Y - (sheet.SourceRectangle(0).Height / 2);

            loadAnim = new AnimatedObject(loc, 100, 50, "01", "16", PongoutData.SPRITE_SHEET_TYPE.LoadAni);
            // Moves off the start frame so the Update check does not pass on the first frame,
            // before the animation has played through.
            loadAnim.CurrentFrame = loadAnim.CurrentFrame + 1;

            bg = screenContent.Load<Texture2D>("GUI\\baseBackground");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            loadAnim.update(gameTime);

            // If all of the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone  && loadAnim.CurrentFrame == loadAnim.StartFrame)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in the screen list are skipped, so callers may pass null.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) && (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                spriteBatch.Draw(bg, Vector2.Zero, Color.White);
                loadAnim.draw(spriteBatch);

                spriteBatch.End();
            }
        }


        public override void HandleInput(global::Pongout.StateManager.InputState input)
        {
            //we dont want to have input here, other wise the loading screen will block the splash handle input
        }

    }
}
