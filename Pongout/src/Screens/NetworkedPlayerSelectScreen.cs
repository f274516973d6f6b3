/*
 * Shows a header and three buttons for a networked game: two players, four players and back.
 * Picking a count writes it to the game settings and to the NetworkManager, sets the matching game
 * mode, and pushes GameSelectScreen for the player who pressed the button. Back closes this
 * screen. The buttons are built in LoadContent and linked for up and down navigation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Networking;
using Pongout.StateManager;
using PongoutData;

namespace Pongout.Screens
{
    /// <summary>
    /// Lets the host choose between a two and a four player networked game.
    /// </summary>
    internal class NetworkedPlayerSelectScreen : GoodMenuScreen
    {
        public NetworkedPlayerSelectScreen()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            SpriteFont smallFont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            SpriteFont menuFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            Texture2D headerTexture = screenContent.Load<Texture2D>("GUI\\header");

            HeaderPanel header = new HeaderPanel(new Vector2(600f, 95f), menuFont, "Player Select", headerTexture);
            addComponenet(header);

            Texture2D buttonTexture = screenContent.Load<Texture2D>("GUI\\Buttons\\large");

            BackGroundButton twoPlayerButton = new BackGroundButton(new Vector2(525f, 300f), "2 Players", smallFont, buttonTexture);
            twoPlayerButton.Selected += TwoPlayer;
            addComponenet(twoPlayerButton);

            BackGroundButton fourPlayerButton = new BackGroundButton(new Vector2(525f, 450f), "4 Players", smallFont, buttonTexture);
            fourPlayerButton.Selected += FourPlayer;
            addComponenet(fourPlayerButton);

            BackGroundButton backButton = new BackGroundButton(new Vector2(874f, 550f), "Back", smallFont, buttonTexture);
            addComponenet(backButton);
            backButton.Selected += backSelect;

            // Connect the buttons for navigation.
            twoPlayerButton.DownConnection = fourPlayerButton;
            // The links form one vertical chain: two players, four players, back. Nothing leads up
            // from the top button or down from the bottom one.
            fourPlayerButton.UpConnection = twoPlayerButton;
            fourPlayerButton.DownConnection = backButton;
            backButton.UpConnection = fourPlayerButton;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Both player-count handlers set the count in GameSettings and in NetworkManager together
        /// with the matching mode, so all three agree before GameSelectScreen is pushed for the
        /// player who pressed.
        /// </summary>
        private void TwoPlayer(object sender, PlayerIndexEventArgs e)
        {
            Pongout.Instance.GameSettings.NumberOfPlayers = 2;
            NetworkManager.Instance.NumberOfPlayers = 2;
            Pongout.Instance.GameSettings.PlayerMode = Game_Mode.TwoPlayer;
            ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
        }

        private void FourPlayer(object sender, PlayerIndexEventArgs e)
        {
            Pongout.Instance.GameSettings.NumberOfPlayers = 4;
            NetworkManager.Instance.NumberOfPlayers = 4;
            Pongout.Instance.GameSettings.PlayerMode = Game_Mode.FourPlayer;
            ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
        }

        private void backSelect(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Checks whether at least the given number of gamepads is connected.
        /// </summary>
        private bool EnoughPlayers(int players)
        {
            // Each of the four controller slots is checked separately. For example, with pads One
            // and Three connected, EnoughPlayers(2) returns true and EnoughPlayers(4) returns
            // false.
            int connected = 0;

            if (GamePad.GetState(PlayerIndex.One).IsConnected)
                connected++;
            if (GamePad.GetState(PlayerIndex.Two).IsConnected)
                connected++;
            if (GamePad.GetState(PlayerIndex.Three).IsConnected)
                connected++;
            if (GamePad.GetState(PlayerIndex.Four).IsConnected)
                connected++;

            return connected >= players;
        }

        private void BackMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Goes through LoadingScreen with a new background screen and a new main menu screen,
            // in that order.
            LoadingScreen.Load(ScreenManager, false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
        }
    }
}
