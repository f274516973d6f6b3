/*
 * Shows a pause popup with Resume and Quit buttons centred over a pause panel. Resume closes the
 * popup through the cancel handler, while Quit opens a confirmation box whose acceptance loads a
 * background screen and the main menu through the loading screen. Draw paints the plate, panel and
 * PAUSE title before the base draws the buttons on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Input;

namespace Pongout.Screens
{
    class PauseMenuScreen : GoodMenuScreen
    {
        Texture2D playPlate;
        Texture2D pauseBG;
        SpriteFont headerFont;

        public PauseMenuScreen() : base()
        {
            // Marks this screen as a popup for the screen manager, so it is shown over the paused
            // game screen.
            this.IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            playPlate = screenContent.Load<Texture2D>("GUI\\Plates\\pause");
            pauseBG = screenContent.Load<Texture2D>("GUI\\Panels\\pausemenu");
            headerFont = screenContent.Load<SpriteFont>("GUI\\smallFont");

            Vector2 pos = new Vector2();
            pos.Y = 337;

            TextButton resume;
            TextButton quit;

            // Each label is centred horizontally by subtracting half its measured width from the
            // viewport centre.
            pos.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - headerFont.MeasureString("Resume").X / 2;
            resume = new TextButton(pos, "Resume", headerFont);
            this.addComponenet(resume);

            // Quit sits exactly one font line below Resume.
            pos.Y = 337 + headerFont.LineSpacing;
            pos.X = (ScreenManager.GraphicsDevice.Viewport.Width / 2) - (headerFont.MeasureString("Quit").X / 2);
            quit = new TextButton(pos, "Quit", headerFont);
            this.addComponenet(quit);

            // Up and down link the two buttons so the selection can move between them.
            resume.DownConnection = quit;
            quit.UpConnection = resume;

            //Event handlers
            resume.Selected += new EventHandler<PlayerIndexEventArgs>(backOut);
            quit.Selected += new EventHandler<PlayerIndexEventArgs>(QuitGameMenuEntrySelected);
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox =
                            new MessageBoxScreen("Quit this game?");

            // Quitting happens only if the confirmation box is accepted; declining leaves the
            // pause menu open.
            confirmQuitMessageBox.Accepted +=
                new EventHandler<PlayerIndexEventArgs>(ConfirmQuitMessageBoxAccepted);

            ScreenManager.AddScreen(confirmQuitMessageBox,
                                               ControllingPlayer);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MainMenuScreen());
        }

        void backOut(object sender, PlayerIndexEventArgs e)
        {
            // Resume reuses the cancel path, so it acts the same as backing out of the popup.
            this.OnCancel(sender, e);
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport vp = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vpCenter = new Vector2(vp.Width, vp.Height) / 2;
            SpriteBatch sBatch = ScreenManager.SpriteBatch;

            sBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                Vector2 pPos = new Vector2();
                // The plate and then the panel are each centred on the viewport, with the panel
                // drawn over the plate.
                pPos.X = vpCenter.X - (playPlate.Width / 2);
                pPos.Y = vpCenter.Y - (playPlate.Height / 2);
                sBatch.Draw(playPlate, pPos, Color.White);

                pPos.X = vpCenter.X - (pauseBG.Width / 2);
                pPos.Y = vpCenter.Y - (pauseBG.Height / 2);
                sBatch.Draw(pauseBG, pPos, Color.White);

                // The title uses a fixed height of 270 but is centred horizontally by its measured
                // width.
                pPos.Y = 270;
                pPos.X = vpCenter.X - (headerFont.MeasureString("PAUSE").X / 2);
                sBatch.DrawString(headerFont, "PAUSE", pPos, Color.White);
            sBatch.End();

            // The base draw comes last so the buttons appear above the plate and panel.
            base.Draw(gameTime);
        }
    }
}
