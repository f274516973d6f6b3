/*
 * Draws a menu text button on top of a background image, with the label centered on the image.
 * Update and input handling are left to the base TextButton.
 */
using System;
using Pongout.StateManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Screens
{
    class BackGroundButton : TextButton
    {
        Texture2D myBG;

        public Texture2D Background
        {
            get { return myBG; }
            set { myBG = value; }
        }

        public BackGroundButton(Vector2 pos, string txt, SpriteFont font, Texture2D bg)
            : base(pos, txt, font)
        {
            myBG = bg;
        }

        public override void update(GameTime time)
        {
            base.update(time);
        }

        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            sBatch.Draw(Background, Position, Color.White);
            // Center of the image in screen space is half the texture size plus Position; a 200x50
            // image at (100,300) centers the text at (200,325).
            Vector2 center = new Vector2(Background.Width, Background.Height) / 2;
            center += Position;
            // Half the measured text size as the origin centers the string on that point instead
            // of starting it there.
            Vector2 textOrigin = Font.MeasureString(Text) / 2;
            // A disabled button returns here, so it never pulses, even when IsSelected is set.
            if (!IsEnabled)
            {
                sBatch.DrawString(Font, Text, center, NotEnabledColor,
                                    0, textOrigin,
                                    1.0f, SpriteEffects.None, 1);
                return;
            }
            if (IsSelected)
            {
                double seconds = time.TotalGameTime.TotalSeconds;
                // Squaring the sine keeps pulse between 0 and 1, so scale swings between 1 and 0.9
                // and the selected label shrinks slightly.
                float pulse = (float)Math.Sin(seconds * 3) * (float)Math.Sin(seconds * 3);
                float scale = 1 - pulse * 0.1f;
                sBatch.DrawString(Font, Text, center, SelectedColor,
                                    0, textOrigin,
                                    scale, SpriteEffects.None, 1);
                return;
            }
            sBatch.DrawString(Font, Text, center, NormalColor,
                                0, textOrigin,
                                1.0f, SpriteEffects.None, 1);
        }

        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
            base.handleInput(state, controllingPlayer);
        }
    }
}
