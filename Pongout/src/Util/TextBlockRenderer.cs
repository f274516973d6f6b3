/*
 * Draws a string stretched to fill a rectangle, using the static Font, SpriteBatch and default
 * Color, which must be set before Render is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Util
{
    public static class TextBlockRenderer
    {
        public static SpriteFont Font { get; set; }
        public static Color Color { get; set; }
        public static SpriteBatch SpriteBatch { get; set; }

        public static void Render(Rectangle target, string text, Color color) {
            var size = Font.MeasureString(text);
            // Vector2 division is per axis, so width and height stretch independently.
            var scale = target.AtZero().BottomRight() / size;
            
            SpriteBatch.DrawString(Font, text, target.Location.ToVector2(), color, 0.0f, 
                Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        public static void Render(Rectangle target, string text) {
            Render(target, text, Color);
        }
    }
}
