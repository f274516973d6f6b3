/*
 * Game mode menu: the Point, Tag and Life Baddle buttons each record the chosen mode and push a
 * GameSetupScreen for the player who pressed. Back closes the screen. LoadContent builds a header
 * and the four buttons from screenContent and links them for directional navigation. Some buttons
 * are disabled depending on player count and trial mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;
using Pongout.Networking;
using PongoutData;

namespace Pongout.Screens
{
    class GameSelectScreen: GoodMenuScreen
    {
        #region Setup
        public GameSelectScreen()
            : base()
        {

        }

        public override void LoadContent()
        {
            base.LoadContent();


            SpriteFont buttonfont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            SpriteFont headerfont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            Texture2D headerBG = screenContent.Load<Texture2D>("GUI\\header");
            HeaderPanel header = new HeaderPanel(new Vector2(600, 95), headerfont, "Game Select", headerBG);
            addComponenet(header);

            Texture2D large_button = screenContent.Load<Texture2D>("GUI\\Buttons\\large");

            // The three mode buttons share y 340: Tag at x 240, Point at 874 - 359 = 515 and Life
            // at 790. Back sits below them at (874, 550).
            BackGroundButton pointButton = new BackGroundButton(new Vector2(874 - 359,340), "Point Baddle", buttonfont, large_button);
            pointButton.Selected += PointSelect;
            addComponenet(pointButton);

            BackGroundButton tagButton = new BackGroundButton(new Vector2(240, 340), "Tag Baddle", buttonfont, large_button);
            tagButton.Selected += TagSelect;
            // Tag needs more than one player and is also disabled in trial mode; Life only needs
            // more than one player; Point is always enabled.
            if (Pongout.Instance.GameSettings.NumberOfPlayers <= 1)
                tagButton.IsEnabled = false;
            else
                tagButton.IsEnabled = !Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            addComponenet(tagButton);

            BackGroundButton lifeButton = new BackGroundButton(new Vector2(790, 340), "Life Baddle", buttonfont, large_button);
            lifeButton.Selected += LifeSelect;
            if (Pongout.Instance.GameSettings.NumberOfPlayers <= 1)
                lifeButton.IsEnabled = false;
            addComponenet(lifeButton);

            BackGroundButton backButton = new BackGroundButton(new Vector2(874, 550), "Back", buttonfont, large_button);
            addComponenet(backButton);
            backButton.Selected += backSelect;

            //Put te back button on the 'spiral menu' track
            pointButton.LeftConnection = tagButton;
            pointButton.RightConnection = lifeButton;
            pointButton.DownConnection = backButton;
            lifeButton.LeftConnection = pointButton;
            lifeButton.DownConnection = backButton;
            tagButton.RightConnection = pointButton;
            tagButton.DownConnection = backButton;
            backButton.UpConnection = pointButton;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        #endregion

        #region Input Events
        void LifeSelect(object sender, PlayerIndexEventArgs e)
        {
            // In a networked game the mode is set on NetworkManager first. It is always stored in
            // the local GameSettings before the setup screen opens for e.PlayerIndex. PointSelect
            // and TagSelect follow the same steps.
            if (Pongout.Instance.GameSettings.NetworkedGame)
                NetworkManager.Instance.GameMode = Game_Mode.LifeBaddle;
            Pongout.Instance.GameSettings.GameMode = Game_Mode.LifeBaddle;
            ScreenManager.AddScreen(new GameSetupScreen(), e.PlayerIndex);
        }
        void PointSelect(object sender, PlayerIndexEventArgs e)
        {
            if (Pongout.Instance.GameSettings.NetworkedGame)
                NetworkManager.Instance.GameMode = Game_Mode.PointBaddle;
            Pongout.Instance.GameSettings.GameMode = Game_Mode.PointBaddle;
            ScreenManager.AddScreen(new GameSetupScreen(), e.PlayerIndex);
        }
        void TagSelect(object sender, PlayerIndexEventArgs e)
        {
            if (Pongout.Instance.GameSettings.NetworkedGame)
                NetworkManager.Instance.GameMode = Game_Mode.TagBaddle;
            Pongout.Instance.GameSettings.GameMode = Game_Mode.TagBaddle;
            ScreenManager.AddScreen(new GameSetupScreen(), e.PlayerIndex);
        }
        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            // Closes this screen only; no mode is changed.
            ExitScreen();
        }
        #endregion

    }
}
