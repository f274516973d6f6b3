using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.Screens
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. This class maintains
    /// the text of the menu entry, as well as selection, space and events
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        string text;
        /// <summary>
        /// Stays between 0 and 1, where 1 means fully highlighted.
        /// </summary>
        float selectionFade;


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no handlers attached, selecting does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public MenuEntry(string text)
        {
            this.text = text;
        }

        //Updates the menu selection entry
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // Four units per second, so a full fade takes 0.25 s. At 60 frames per second that is
            // about 0.067 per frame, roughly 15 frames.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        //Draw function for each entry
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Sin plus one ranges from 0 to 2, so a fully selected entry scales between 1.0 and
            // 1.1. With no fade the scale stays at 1.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // An origin at half the line height makes position the vertical middle of the text's
            // left edge. The integer division drops the half pixel on odd spacing.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            spriteBatch.DrawString(font, text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Same as the other Draw but with a font chosen by the caller. GetHeight still reports the
        /// screen manager font's spacing.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime, SpriteFont myFont)
        {
            Color color = isSelected ? Color.Yellow : Color.White;
            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = myFont;

            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            spriteBatch.DrawString(font, text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires. Retusn the line spacing
        /// from the screen manager
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
