/*
 * Shows one full-screen image for a fixed pause and plays a title sound once, then hands off to a
 * loading screen that brings in the next screen. Time counts only while the screen is active. Once
 * the pause has passed, Start, Enter, A, B, X or Y also trigger the load, and that path adds a
 * BackgroundScreen ahead of the next screen.
 */
using System;
using Pongout.StateManager;
using Pongout.Screens;
using Pongout.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Pongout.Screens
{
    class SplashScreen : GameScreen
    {
        /// <summary>
        /// Pause length in milliseconds, compared against the summed frame times.
        /// </summary>
        private const float PAUSE_TIME = 4500f;
        private ContentManager content;
        private string file;
        private Texture2D _SplashImage;
        private float timePaused;
        private bool _PlayedSound;
        private bool _MovedOn;
        private GameScreen nextScreen;

        public SplashScreen(String imageFile, GameScreen next)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5f);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5f);

            this.file = imageFile;
            nextScreen = next;
        }

        public override void LoadContent()
        {
            // The content manager is made once and reused if content is loaded again;
            // UnloadContent releases everything it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            _SplashImage = content.Load<Texture2D>(file);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                if (!_PlayedSound)
                {
                    SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("TitleScreen");
                    _PlayedSound = true;
                }
                // Frame time is added only while IsActive holds, so frames where it is false do
                // not count toward the pause.
                timePaused += gameTime.ElapsedGameTime.Milliseconds;
            }

            // _MovedOn makes the automatic hand-off happen once, even though timePaused stays past
            // the pause on later frames.
            if (timePaused >= PAUSE_TIME && !_MovedOn)
            {
                _MovedOn = true;
                LoadingScreen.Load(ScreenManager, true, null, nextScreen);
            }

            // False is passed for coveredByOtherScreen, whatever the caller reports.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            // Clearing to black first fills any area the image does not cover.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            sb.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            sb.Draw(_SplashImage, Vector2.Zero, Color.White);
            sb.End();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // The test is strictly greater than, so a press at 4400 ms, or at exactly 4500, does
            // nothing.
            if (timePaused > PAUSE_TIME)
            {
                PlayerIndex p;
                if (input.IsNewButtonPress(Buttons.Start, null, out p))
                {
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), nextScreen);
                }
                if (input.IsNewKeyPress(Keys.Enter, null, out p) || input.IsNewButtonPress(Buttons.A, null, out p) || input.IsNewButtonPress(Buttons.B, null, out p) || input.IsNewButtonPress(Buttons.X, null, out p) || input.IsNewButtonPress(Buttons.Y, null, out p))
                {
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), nextScreen);
                }
            }


        }

        void ButtonPushed(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, null, nextScreen);
        }
    }
}
