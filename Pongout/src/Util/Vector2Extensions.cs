using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Util
{
	/// <summary>
	/// Extension methods for the Vector2 structure
	/// </summary>
	public static class Vector2Extensions
	{
		/// <summary>
		/// Separate from the one in RectangleExtensions, so each creates its own texture.
		/// </summary>
		static private Texture2D m_RenderingTexture = null;

		/// <summary>
		/// Determines if the vector is within a rectangles boundaries
		/// </summary>
		/// <param name="position">The position to check for containment</param>
		/// <param name="rectangle">The rectangle to check for interesctions</param>
		/// <returns>A boolean value of true if the position is within the rectangles boundaries</returns>
		static public bool Intersects( this Vector2 position, Rectangle rectangle )
		{
			// Rounds before comparing, and Right and Bottom are inclusive, so a point one pixel
			// past the edge still counts as inside.
			bool xIntersects = position.X.ToIntRounded() >= rectangle.Left && position.X.ToIntRounded() <= rectangle.Right;
			bool yIntersects = position.Y.ToIntRounded() >= rectangle.Top && position.Y.ToIntRounded() <= rectangle.Bottom;

			return xIntersects && yIntersects;
		}

		/// <summary>
		/// Draws a pixel on the screen a a specific size for debugging purposes
		/// </summary>
		/// <param name="position">The pixels location</param>
		/// <param name="spriteBatch">The sprite batch to add the pixel into</param>
		/// <param name="color">The color of the pixel</param>
		/// <param name="iSize">The size of the pixel (should make square)</param>
		static public void Draw( this Vector2 position, SpriteBatch spriteBatch, Color color, int iSize )
		{
			m_RenderingTexture = m_RenderingTexture ?? SynthTexture( spriteBatch );

			// Scale stretches the 1x1 texture to an iSize by iSize square whose top-left corner is
			// at position.
			spriteBatch.Draw( m_RenderingTexture, position, null, color, 0, new Vector2( 0, 0 ), 1 * iSize, SpriteEffects.None, 0 );
		}

		/// <summary>
		/// Creates a texture for the draw function to access
		/// </summary>
		/// <param name="spriteBatch">The sprite batch to attach the texture into</param>
		static private Texture2D SynthTexture( SpriteBatch spriteBatch )
		{
			Color[] color = { Color.White };
			Texture2D texture = new Texture2D( spriteBatch.GraphicsDevice, 1, 1 );
			texture.SetData( color );

			return texture;
		}
	}
}
