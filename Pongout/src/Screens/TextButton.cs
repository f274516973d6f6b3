using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.StateManager;
using Pongout.Objects;
using Pongout.Physics;
using Pongout.Objects.Obstacles;
using Pongout.Screens;
namespace Pongout.Screens
{
    /// <summary>
    /// A menu entry that draws its own text in one of three colours by state; navigation, selection
    /// and input are left to the owning screen.
    /// </summary>
    public class TextButton : MenuComponent
    {
        #region Fields

        /// <summary>
        /// Text is also used by HelpMenuScreen as the key for which help page to draw, so renaming
        /// a button changes that lookup.
        /// </summary>
        string text;
        Vector2 position;
        SpriteFont myFont;

        #endregion

        #region Properties
        /// <summary>
        /// the displayed text
        /// </summary>
        public string Text
        {
            // Changing the text at run time also changes which help page a help screen shows for
            // this button.
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The position of the text to be displayed
        /// </summary>
        public Vector2 Position
        {
            // Position is the top-left of the text when drawn normally; when selected the text is
            // scaled about its vertical middle instead.
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// The font of the text to be displayed
        /// </summary>
        public SpriteFont Font
        {
            get { return myFont; }
            set { myFont = value; }
        }
        #endregion

        #region Initilization
        /// <summary>
        /// Constructs a text button with the given position, text, and font.
        /// </summary>
        public TextButton(Vector2 pos, string txt, SpriteFont font)
        {
            // No null check is made; a null font or text will only fail when drawn.
            position = pos;
            text = txt;
            myFont = font;
        }
        #endregion

        #region  Methods
        /// <summary>
        /// Normally text buttons would have their update logic over
        /// ridden/ but in this case the text button will do nothing.
        /// </summary>
        /// <param name="time">Game time</param>
        public override void update(GameTime time)
        {
            // Very empty. Don't waste time here when the screen already
            // handles the mean boring stuff.
        }

        /// <summary>
        /// Extra stylized text button will have extra flashy stuff.
        /// </summary>
        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            // What should happen if not enabled?
            if (!IsEnabled)
            {
                // Draw using the not enabled color
                sBatch.DrawString(Font, Text, Position, NotEnabledColor);

                // Do not do anything else/ or go any further,
                // or else you might ruin everything!
                return;
            }

            // What gets drawn if the button is selected?
            if (IsSelected)
            {
                // save time score for calculations elsewhere
                double timeScore = time.TotalGameTime.TotalSeconds;

                // Will be used to changed the scale of the text.
                float sineValue = (float)Math.Sin(timeScore * 6) + 1;
                // The sine value runs from 0 to 2, so the scale swings between 1.0 and 1.1; the
                // factor 6 in the sine makes one full pulse take about 1.05 seconds.
                float scale = 1 + sineValue * 0.05f;

                // Offset describes what will be the origin of the text
                Vector2 offset = new Vector2(0, Font.LineSpacing / 2);

                // Draw using scale and offset.
                sBatch.DrawString(Font, Text, Position + offset, SelectedColor,
                    0, offset, scale, SpriteEffects.None, 0);
            }
            else
            {
                // Don't bother with the time parameter the default draw
                // only takes the text, the position, and the color
                sBatch.DrawString(Font, Text, Position, NormalColor);
            }
        }

        /// <summary>
        /// This does nothing same with the update.
        /// </summary>
        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
            // A little empty so that the screen can handle everything else.
        }
        #endregion
    }
}
