/*
 * Shows the player-count menu and, when a count is chosen, checks how many gamepads are connected
 * before moving on. Of the four count buttons, only the 2 and 4 buttons get Selected handlers; 1
 * and 3 are built disabled. A handler records the count in the global game settings. It then
 * either sets the matching game mode and pushes a GameSelectScreen, or pushes a message box asking
 * for more controllers. Back exits this screen.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.StateManager;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace Pongout.Screens
{
    class PlayerSelectScreen : GoodMenuScreen
    {
				public PlayerSelectScreen()
					: base()
				{
				}

        public override void LoadContent()
        {
            base.LoadContent();
            //Load FOnts
            SpriteFont smallFont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            SpriteFont largeFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");

            Texture2D headerTexture = screenContent.Load<Texture2D>("GUI\\header");
            // The header sits at (600, 95): 181 / 2 is integer division and gives 90, and 5 is
            // added to that.
            HeaderPanel mHeader = new HeaderPanel(new Vector2(1200 / 2, (181 / 2) + 5), largeFont, "Player Select", headerTexture);
            this.addComponenet(mHeader);
            Texture2D buttonTexture = screenContent.Load<Texture2D>("GUI\\Buttons\\large");

            // The four count buttons form a 2 by 2 grid at x 375 and 675 and at y 300 and 450.
            BackGroundButton one = new BackGroundButton(new Vector2(375, 600 / 2), "1 Player", smallFont, buttonTexture);
            one.IsEnabled = false;
            this.addComponenet(one);

            BackGroundButton two = new BackGroundButton(new Vector2(675, 600 / 2), "2 Players", smallFont, buttonTexture);
            two.Selected += new EventHandler<PlayerIndexEventArgs>(TwoPlayer);
            this.addComponenet(two);

            BackGroundButton three = new BackGroundButton(new Vector2(375, 900 / 2), "3 Players", smallFont, buttonTexture);
            three.IsEnabled = false;
            this.addComponenet(three);

            BackGroundButton four = new BackGroundButton(new Vector2(675, 900 / 2), "4 Players", smallFont, buttonTexture);
            four.Selected += new EventHandler<PlayerIndexEventArgs>(FourPlayer);
            this.addComponenet(four);

            BackGroundButton back = new BackGroundButton(new Vector2(874, 550), "Back", smallFont, buttonTexture);
            this.addComponenet(back);

            back.Selected += new EventHandler<PlayerIndexEventArgs>(backSelect);

            // These links set where the selection moves between buttons. Both Down and Right from
            // four lead to back, and back's only link is Up to four. One and two have no Up link.
            one.RightConnection = two;
            one.DownConnection = three;
            two.LeftConnection = one;
            two.DownConnection = four;
            three.RightConnection = four;
            three.UpConnection = one;
            three.DownConnection = back;
            four.UpConnection = two;
            four.LeftConnection = three;
            four.DownConnection = back;
            four.RightConnection = back;
            back.UpConnection = four;

        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        void TwoPlayer(object sender, PlayerIndexEventArgs e)
        {
            // The count is stored before the check, so it stays set even when the message box is
            // shown instead. With three pads connected, this check passes, while FourPlayer fails
            // and leaves NumberOfPlayers at 4.
            Pongout.Instance.GameSettings.NumberOfPlayers = 2;
            if (EnoughPlayers(2))
            {
                Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.TwoPlayer;
                Pongout.Instance.GameSettings.NumberOfPlayers = 2;
                this.ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
            }
            else
            {
                MessageBoxScreen msgBox = new MessageBoxScreen("Please connect atleast 2 Controlers", false);
                this.ScreenManager.AddScreen(msgBox, e.PlayerIndex);
            }
        }

        void FourPlayer(object sender, PlayerIndexEventArgs e)
        {
            Pongout.Instance.GameSettings.NumberOfPlayers = 4;
            if (EnoughPlayers(4))
            {
                Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.FourPlayer;
                Pongout.Instance.GameSettings.NumberOfPlayers = 4;
                this.ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
            }
            else
            {
				MessageBoxScreen msgBox = new MessageBoxScreen("Please connect atleast 4 Controlers", false);
				this.ScreenManager.AddScreen(msgBox, e.PlayerIndex);
            }
        }
        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            this.ExitScreen();
        }
        /// <summary>
        /// Counts connected pads across all four slots, whichever slots they use, so pads in slots
        /// Two and Four count as two.
        /// </summary>
        bool EnoughPlayers(int players)
        {
            int joined = 0;

            GamePadState PlayerOne = GamePad.GetState(PlayerIndex.One);
            if (PlayerOne.IsConnected)
                joined++;

            GamePadState PlayerTwo = GamePad.GetState(PlayerIndex.Two);
            if (PlayerTwo.IsConnected)
                joined++;

            GamePadState PlayerThree = GamePad.GetState(PlayerIndex.Three);
            if (PlayerThree.IsConnected)
                joined++;

            GamePadState PlayerFour = GamePad.GetState(PlayerIndex.Four);
            if (PlayerFour.IsConnected)
                joined++;

            return joined >= players;
        }
        /// <summary>
        /// Hands LoadingScreen a new BackgroundScreen and MainMenuScreen to load through this
        /// screen's ScreenManager.
        /// </summary>
        void BackMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                                                       new MainMenuScreen());
        }
    }
}
