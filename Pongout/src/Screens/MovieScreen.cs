/*
 * A screen that plays one video, then either loads the next screen by itself a second after
 * playback stops or waits for Start, Enter or a face button while showing a prompt. pauseTime
 * times both the start of playback and the wait after it, and played keeps the video from being
 * started twice and the frame from being drawn before playback begins.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

using Pongout.Sound;
using Pongout.Objects;
using Pongout.StateManager;

namespace Pongout.Screens
{
    class MovieScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        Video myVideoFile;
        VideoPlayer videoPlayer;
        bool played;
        string file;

        float pauseTime;

        GameScreen nextScreen;
        /// <summary>
        /// When true, the end of playback leads straight to the next screen and the continue
        /// buttons are ignored.
        /// </summary>
        bool autoNext;

        #endregion

        #region Initialization

        /// <summary>
        /// Fades in and out over half a second; the player is created here and the video starts on
        /// the first Update.
        /// </summary>
        public MovieScreen(Video movie, GameScreen next, bool autoNext)
        {
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);

            videoPlayer = new VideoPlayer();

            myVideoFile = movie;
            nextScreen = next;

            this.autoNext = autoNext;
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
            videoPlayer.Dispose();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!played)
            {
                pauseTime += gameTime.ElapsedGameTime.Milliseconds;
                // pauseTime starts at zero and only grows, so this holds on the first Update and
                // playback starts at once; resetting it lets the same counter time the wait after
                // the video.
                if (pauseTime >= 0)
                {
                    pauseTime = 0;
                    videoPlayer.Play(myVideoFile);
                    played = true;
                }
            }

            // Only an active screen advances, so a screen on top pauses the countdown.
            if (IsActive && videoPlayer.State == MediaState.Stopped)
            {
                if (played && autoNext)
                {
                    pauseTime += gameTime.ElapsedGameTime.Milliseconds;
                    // About one second after playback stops, the next screen is loaded with a
                    // background screen behind it.
                    if (pauseTime >= 1000)
                    {
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), nextScreen);
                    }
                }
            }


            // Passes false for coveredByOtherScreen so the base update treats this screen as
            // uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Draws the movie and, once it has finished, the prompt to continue.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            // The video frame is drawn with opaque blending; the prompt text uses a second batch
            // with non-premultiplied alpha.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            if (played && videoPlayer.State != MediaState.Stopped)
            {
                // The texture is read only while the video plays; a stopped player has none.
                spriteBatch.Draw(videoPlayer.GetTexture(), Vector2.Zero, Color.White);
            }

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            if (videoPlayer.State == MediaState.Stopped && played)
            {
                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
                // X centers the text: a 1280 wide viewport and a 300 wide string give 490. Y is
                // rebuilt from the bottom edge, 82 up plus the text height, so a 720 tall viewport
                // and 30 high text give 608.
                Vector2 textPosition = (viewportSize - ScreenManager.Font.MeasureString("Push Start to Continue"));
                textPosition.X /= 2;
                textPosition.Y = ScreenManager.GraphicsDevice.Viewport.Height;
                textPosition.Y -= 82;
                textPosition.Y -= ScreenManager.Font.MeasureString("Push Start to Continue").Y;

                // Draw the text.
                spriteBatch.DrawString(ScreenManager.Font, "Push Start to Continue", textPosition, Color.White);
            }

            spriteBatch.End();
        }

        #endregion

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex tempIndex;

            // Start here, and Enter or any face button below, continue only after the movie has
            // played and stopped and only when autoNext is off; these paths pass true to
            // LoadingScreen.Load where the automatic path passes false.
            if (input.IsNewButtonPress(Buttons.Start, null, out tempIndex))
            {
                if (videoPlayer.State == MediaState.Stopped && played && !autoNext)
                {
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), nextScreen);
                }
            }

            if (input.IsNewKeyPress(Keys.Enter, null, out tempIndex) ||
                input.IsNewButtonPress(Buttons.A, null, out tempIndex) ||
                input.IsNewButtonPress(Buttons.B, null, out tempIndex) ||
                input.IsNewButtonPress(Buttons.X, null, out tempIndex) ||
                input.IsNewButtonPress(Buttons.Y, null, out tempIndex))
            {
                if (videoPlayer.State == MediaState.Stopped && played && !autoNext)
                {
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), nextScreen);
                }
            }
        }

        void ButtonPushed(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), nextScreen);
        }
    }
}
