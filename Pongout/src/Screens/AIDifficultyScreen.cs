/*
 * Shows a popup menu for picking Easy, Medium or Hard for one AI slot. LoadContent stacks three
 * centered text buttons near the top of a background panel and links them for up and down
 * navigation. Choosing a button raises DifficultySelected with the chosen Player_Choice and the
 * slot given to the constructor, then closes the screen. A menu cancel raises Cancelled and closes
 * it instead. Draw dims what lies behind, draws the panel, then calls the base Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;
using PongoutData;
using SpriteSheetRuntime;

namespace Pongout.Screens
{
    internal class AIDifficultyScreen : GoodMenuScreen
    {
        Texture2D bgBox;
        Texture2D btnBg;
        /// <summary>
        /// Pixel offset added both to the panel's position in Draw and to the first button's
        /// position in LoadContent, so the buttons stay aligned with the panel when it changes.
        /// </summary>
        int dropDown = 33;
        private int spot;//which ai spot this is
 
        public event EventHandler<AISelectEventArgs> DifficultySelected;

        public event EventHandler<PlayerIndexEventArgs> Cancelled;
                
        public AIDifficultyScreen(int spot)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            this.IsPopup = true;
            this.spot = spot;
        }

        public override void LoadContent()
        {   
            base.LoadContent();
            bgBox = screenContent.Load<Texture2D>("GUI\\Panels\\difficultySelectblack");
            btnBg = screenContent.Load<Texture2D>("GUI\\Buttons\\small");
                        
            SpriteFont font = screenContent.Load<SpriteFont>("GUI\\smallFont");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Y starts at the panel's top edge. For example, a 600-high viewport and a 200-high
            // panel give 300 - 100 = 200, then 233 after dropDown and 250 after the extra 17.
            Vector2 center = new Vector2(viewport.Width / 2, viewport.Height / 2 - bgBox.Height / 2 );
            center.Y += dropDown;  
            
            center.Y += (float)17.0;
            
            // Each label's X is the center minus half its measured width, so every label is
            // centered, and each following row moves down one LineSpacing.
            Vector2 textPosition = new Vector2(center.X - font.MeasureString("Easy").X/2, center.Y);
            TextButton b1 = new TextButton(textPosition, "Easy", font);
            b1.Selected += easySelect;

            textPosition.X = center.X - font.MeasureString("Medium").X/2;
            textPosition.Y += font.LineSpacing;
            TextButton b2 = new TextButton(textPosition, "Medium", font);
            b2.Selected += mediumSelect;

            textPosition.X = center.X - font.MeasureString("Hard").X/2;
            textPosition.Y += font.LineSpacing;
            TextButton b3 = new TextButton(textPosition, "Hard", font);
            b3.Selected += hardSelect;

            this.addComponenet(b1);
            this.addComponenet(b2);
            this.addComponenet(b3);
            
            //connect the buttons
            b1.DownConnection = b2;

            // Easy has no up link and Hard has no down link, so navigation stops at the ends and
            // does not wrap.
            b2.DownConnection = b3;
            b2.UpConnection = b1;

            b3.UpConnection = b2;

        }
        
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            
            PlayerIndex playerIndex;
            // Cancelled fires before ExitScreen, with the index of the player who cancelled.
            if (input.IsMenuCancel(this.ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                
                ExitScreen();
            }
        }

        void cancelSelect(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }
       
        /// <summary>
        /// The difficulty handlers pass on the pressing player's index from the button event
        /// together with the stored spot, so a listener can tell which slot to update.
        /// </summary>
        void easySelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.DifficultySelected != null)
                this.DifficultySelected(this, new AISelectEventArgs(e.PlayerIndex, Player_Choice.EasyAI, spot));
            
            ExitScreen();
        }

        void mediumSelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.DifficultySelected != null)
                this.DifficultySelected(this, new AISelectEventArgs(e.PlayerIndex, Player_Choice.MediumAI, spot));
            
            ExitScreen();
        }

        void hardSelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.DifficultySelected != null)
                this.DifficultySelected(this, new AISelectEventArgs(e.PlayerIndex, Player_Choice.HardAI, spot));
            
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
  
            // Dims the screens beneath to two thirds of the current transition alpha, so the
            // dimming fades in and out with this popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            int thewidth = bgBox.Width;
            int theheight = bgBox.Height;
            
            // Uses the same top edge as LoadContent, so the panel sits behind the button stack.
            Rectangle dstRect = new Rectangle((viewport.Width / 2) - thewidth/2, (viewport.Height / 2) - theheight/2 + dropDown, thewidth, theheight);
            
            // The panel's alpha follows TransitionAlpha, which is why NonPremultiplied blending is
            // used for this batch.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);
            
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(bgBox, dstRect, color);
            
            spriteBatch.End();

            // Runs after the panel's batch has ended, so anything the base class draws appears on
            // top of the panel.
            base.Draw(gameTime);
        }

    }
}
