/*
 * Static menu title: draws a background texture with its top-left corner at Position and the text
 * centred on that texture in the inherited NormalColor. The constructor disables the component,
 * and update and handleInput do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.StateManager;

namespace Pongout.Screens
{
    internal class HeaderPanel : MenuComponent
    {
        private String text;
        private SpriteFont myFont;
        private Vector2 position;
        private Texture2D background;

        public String Text
        {
            get { return text; }
            set { text = value; }
        }
        public SpriteFont Font
        {
            get { return myFont; }
            set { myFont = value; }
        }
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public HeaderPanel(Vector2 pos, SpriteFont font, String text, Texture2D bg)
        {
            position = pos;
            myFont = font;
            this.text = text;
            background = bg;
            IsEnabled = false;
        }

        public override void update(GameTime time)
        {
        }

        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            sBatch.Draw(background, position, Color.White);
            // The centre is Position plus half the texture size, and the text's origin is half its
            // measured size, so the two centres meet. For example, a 400×80 background at (600,
            // 95) centres the text on (800, 135).
            Vector2 bg_center = new Vector2(background.Width, background.Height) / 2;
            bg_center += position;
            sBatch.DrawString(myFont, text, bg_center, NormalColor, 0, myFont.MeasureString(text) / 2, 1, SpriteEffects.None, 0);
        }

        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
        }
    }
}
