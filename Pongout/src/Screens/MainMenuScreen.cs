/*
 * Runs the main menu. LoadContent replaces the shared game settings with a fresh non-networked
 * GameSettings, builds one of two button layouts depending on Guide.IsTrialMode, and starts the
 * menu music that UnloadContent stops. Each button's Selected handler pushes the next screen for
 * the player who pressed it: player selection, a sign-in screen leading to a session screen,
 * options, the marketplace, or an exit prompt. Because the layout is chosen once at load, a
 * marketplace visit is tracked in showMarketplace, and Update swaps in a new MainMenuScreen once
 * the Guide closes. Update also clears the network flag while this menu has focus.
 */
using Microsoft.Xna.Framework;
using Pongout.StateManager;
using Pongout.Sound;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Networking;

namespace Pongout.Screens
{
    class MainMenuScreen : GoodMenuScreen
    {
        /// <summary>
        /// Set in UnlockFull once the marketplace is opened; read and cleared in Update.
        /// </summary>
        bool showMarketplace = false;

        #region Initialization

        public MainMenuScreen()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // A new settings object on every load, so choices from an earlier game, such as those
            // written by GameSetupScreen, do not carry over.
            Pongout.Instance.GameSettings = new Util.GameSettings();
            Pongout.Instance.GameSettings.NetworkedGame = false;

            SpriteFont myFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            // Trial mode adds an Unlock Full Game button between Options and Exit.
            if (Guide.IsTrialMode)
            {
                CreateTrialButtons(myFont);
            }
            else
            {
                CreateNotTrialButtons(myFont);
            }



            SoundEngine.getEngine().setBackgroundMusic(SoundEngine.getEngine().getSoundBank("Music").GetCue("menuMusic"));
            SoundEngine.getEngine().playBackgroundMusic();

        }

        private void CreateTrialButtons(SpriteFont myFont)
        {
            // Five buttons, 55 pixels apart, starting at y = 260.
            TextButton playButton = new TextButton(new Vector2(250, 260), "Play Now", myFont);
            playButton.Selected += PlaySelected;
            addComponenet(playButton);
            
            TextButton onlineButton = new TextButton(new Vector2(250, 315), "Play Online", myFont);
            onlineButton.Selected += OnlineSelected;
            addComponenet(onlineButton);

            TextButton optionsButton = new TextButton(new Vector2(250, 370), "Options & Help", myFont);
            optionsButton.Selected += OptionsSelected;
            addComponenet(optionsButton);

            TextButton getFull = new TextButton(new Vector2(250, 425), "Unlock Full Game", myFont);
            getFull.Selected += UnlockFull;
            addComponenet(getFull);

            TextButton ExitButton = new TextButton(new Vector2(250, 480), "Exit", myFont);
            ExitButton.Selected += ExitSelected;
            addComponenet(ExitButton);

            // Added after the buttons, but addComponenet puts it first in the list, so it is drawn
            // behind them.
            ImagePanel basPanel = new ImagePanel(new Vector2(200, 250), screenContent.Load<Texture2D>("GUI\\Panels\\mainMenu"));
            addComponenet(basPanel);

            Texture2D headTexture = screenContent.Load<Texture2D>("GUI\\header");
            HeaderPanel head = new HeaderPanel(new Vector2(600, 95), myFont, "Main Menu", headTexture);
            addComponenet(head);

            // The up and down links form a loop: up from Play reaches Exit, and down from Exit
            // returns to Play.
            playButton.DownConnection = onlineButton;
            playButton.UpConnection = ExitButton;

            onlineButton.UpConnection = playButton;
            onlineButton.DownConnection = optionsButton;

            optionsButton.UpConnection = onlineButton;
            optionsButton.DownConnection = getFull;

            getFull.DownConnection = ExitButton;
            getFull.UpConnection = optionsButton;

            ExitButton.DownConnection = playButton;
            ExitButton.UpConnection = getFull;
        }
        private void CreateNotTrialButtons(SpriteFont myFont)
        {
            // Four buttons, 65 pixels apart, starting at y = 290, with the same looping links
            // minus the unlock button.
            TextButton playButton = new TextButton(new Vector2(250, 290), "Play Now", myFont);
            playButton.Selected += PlaySelected;
            addComponenet(playButton);

            TextButton onlineButton = new TextButton(new Vector2(250, 355), "Play Online", myFont);
            onlineButton.Selected += OnlineSelected;
            addComponenet(onlineButton);

            TextButton optionsButton = new TextButton(new Vector2(250, 420), "Options & Help", myFont);
            optionsButton.Selected += OptionsSelected;
            addComponenet(optionsButton);

            TextButton ExitButton = new TextButton(new Vector2(250, 485), "Exit", myFont);
            ExitButton.Selected += ExitSelected;
            addComponenet(ExitButton);

            ImagePanel basPanel = new ImagePanel(new Vector2(200, 250), screenContent.Load<Texture2D>("GUI\\Panels\\mainMenu"));
            addComponenet(basPanel);

            Texture2D headTexture = screenContent.Load<Texture2D>("GUI\\header");
            HeaderPanel head = new HeaderPanel(new Vector2(600, 95), myFont, "Main Menu", headTexture);
            addComponenet(head);

            playButton.DownConnection = onlineButton;
            playButton.UpConnection = ExitButton;

            onlineButton.UpConnection = playButton;
            onlineButton.DownConnection = optionsButton;

            optionsButton.UpConnection = onlineButton;
            optionsButton.DownConnection = ExitButton;

            ExitButton.DownConnection = playButton;
            ExitButton.UpConnection = optionsButton;
        }
        public override void UnloadContent()
        {
            // Music is stopped before the base call unloads this screen's content.
            SoundEngine.getEngine().stopBackgroundMusic();
            base.UnloadContent();
        }
        #endregion

        #region Handle Input
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        #endregion

        #region Handle Selects and input

        void PlaySelected(object sender, PlayerIndexEventArgs e)
        {
            // A fresh settings object again, because LoadContent runs only once per menu instance
            // and a previous game may have changed the settings.
            Pongout.Instance.GameSettings = new Util.GameSettings();
            ScreenManager.AddScreen(new GoodPlayerSelectScreen(), e.PlayerIndex);
        }

        void OnlineSelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
        }

        private void CreateOrFindSession(NetworkSessionType sessionType,
                                 PlayerIndex playerIndex)
        {
            // Check that we have the privileges needed to host or join a network game.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(sessionType);

            // The anonymous handler captures sessionType and playerIndex, so the session screen
            // opens for the same player once sign-in succeeds.
            profileSignIn.ProfileSignedIn += delegate
            {

                GameScreen nextScreen = new CreateOrFindSessionScreen(sessionType);
                ScreenManager.AddScreen(nextScreen, playerIndex);
            };

            ScreenManager.AddScreen(profileSignIn, playerIndex);
        }

        void OptionsSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }
        void UnlockFull(object sender, PlayerIndexEventArgs e)
        {
            // SignedInGamers gives null for a player index with nobody signed in.
            SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

            if (gamer == null)
            {
                // Opens the sign-in Guide with one pane, not limited to online profiles; the
                // player must choose Unlock again afterwards.
                Guide.ShowSignIn(1, false);
            }
            else if (gamer.Privileges.AllowPurchaseContent)
            {
                // After this, Update waits for Guide.IsVisible to turn false before rebuilding the
                // menu.
                Guide.ShowMarketplace(gamer.PlayerIndex);
                showMarketplace = true;
            }
            else
            {
                string message = gamer.Gamertag + " does not have the privleges to buy games.";

                MessageBoxScreen noPriv = new MessageBoxScreen(message, false);

                ScreenManager.AddScreen(noPriv, e.PlayerIndex);
            }
        }
        /// <summary>
        /// Same logic as OnCancel. In trial mode, exiting goes through the BuyMenuScreen, pushed
        /// with no controlling player. Otherwise a confirmation box appears, and its Accepted event
        /// ends the game.
        /// </summary>
        protected void ExitSelected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new BuyMenuScreen(), null);
            }
            else
            {
                string message = "Exit Paddle Baddle?";

                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Cancel on the main menu behaves like the Exit button instead of calling ExitScreen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new BuyMenuScreen(), null);
            }
            else
            {
                string message = "Exit Paddle Baddle?";

                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

                ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
            }
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
             ScreenManager.Game.Exit();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Acts only while this screen has focus, so these checks wait until screens opened
            // from it have closed.
            if (!otherScreenHasFocus)
            {
                if (showMarketplace && !Guide.IsVisible)
                {
                    // The new instance runs LoadContent again and builds the buttons for the
                    // current trial state; the flag is cleared on the old instance.
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    showMarketplace = false;
                }

                // Cleared on every focused frame, so coming back to this menu from an online flow
                // marks the game as not networked.
                NetworkManager.Instance.IsNetworked = false;
            }
        }
        #endregion
    }
}
