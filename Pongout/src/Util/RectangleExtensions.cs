using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Util
{
	/// <summary>
	/// Extension methods for the Rectangle structure
	/// </summary>
	public static class RectangleExtensions
	{
		/// <summary>
		/// One shared 1x1 white texture, created on first draw and reused for every rectangle; it
		/// is bound to the first device it was created on.
		/// </summary>
		static private Texture2D m_RenderingTexture = null;

		/// <summary>
		/// The drawing of the rectangle object
		/// </summary>
		/// <param name="rectangle">The rectangle to extend the method to</param>
		/// <param name="spriteBatch">The sprite batch to draw the extention to</param>
		/// <param name="offset">An offset to apply to the position of the object drawn</param>
		/// <param name="color">The color of the extension</param>
		/// <param name="iWidth">The width of the lines drawn</param>
		public static void Draw( this Rectangle rectangle, SpriteBatch spriteBatch, Vector2 offset, Color color, int iWidth )
		{
			m_RenderingTexture = m_RenderingTexture ?? SynthTexture( spriteBatch );

			Vector2 topLeft = new Vector2( rectangle.Location.X, rectangle.Location.Y ); ;
			Vector2 topRight = new Vector2( rectangle.Right, rectangle.Top );
			Vector2 bottomLeft = new Vector2( rectangle.Left, rectangle.Bottom );
			Vector2 bottomRight = new Vector2( rectangle.Right, rectangle.Bottom );

			topLeft += offset;
			topRight += offset;
			bottomRight += offset;
			bottomLeft += offset;

			// Corners go clockwise so each edge's normal offset points the same way round the
			// rectangle.
			renderLine( topLeft, topRight, spriteBatch, color, iWidth );
			renderLine( topRight, bottomRight, spriteBatch, color, iWidth );
			renderLine( bottomRight, bottomLeft, spriteBatch, color, iWidth );
			renderLine( bottomLeft, topLeft, spriteBatch, color, iWidth );
		}

		/// <summary>
		/// Create a texture for the draw method
		/// </summary>
		/// <param name="spriteBatch">The spriteBatch to attach the texture to</param>
		/// <returns>A texture to manipulate</returns>
		static private Texture2D SynthTexture( SpriteBatch spriteBatch )
		{
			Color[] color = { Color.White };
			Texture2D texture = new Texture2D( spriteBatch.GraphicsDevice, 1, 1 );
			texture.SetData( color );

			return texture;
		}

		/// <summary>
		/// Render a line within the rectangle
		/// </summary>
		/// <param name="vector1">The start of the line</param>
		/// <param name="vector2">The end of the line</param>
		/// <param name="spriteBatch">The spriteBatch to attach the </param>
		/// <param name="color">The color of the line</param>
		/// <param name="iWidth">The witdth of the line</param>
		static private void renderLine( Vector2 vector1, Vector2 vector2, SpriteBatch spriteBatch, Color color, int iWidth )
		{
			int width = iWidth;

			// At least 1 pixel so a zero-length edge still draws.
			int distance = Math.Max( Vector2.Distance( vector1, vector2 ).ToIntRounded(), 1 );
			Vector2 v = vector2 - vector1;
			Vector2 n = new Vector2( -v.Y, v.X );
			// Normalize on a zero vector gives NaN, so a zero-length edge keeps a zero normal.
			if ( n != Vector2.Zero )
				n.Normalize();
			float angle = (float)Math.Atan2( vector2.Y - vector1.Y, vector2.X - vector1.X );
			// Shifts the start back by half the width along the normal to centre the line's
			// thickness on the edge.
			float dx = vector1.X - n.X / 2 * width;
			float dy = vector1.Y - n.Y / 2 * width;
			// The 1x1 texture is stretched to distance by width and rotated about its top-left
			// corner by the edge angle.
			spriteBatch.Draw( m_RenderingTexture, new Rectangle( dx.ToIntRounded(), dy.ToIntRounded(), distance, width ), null, color, angle, Vector2.Zero, SpriteEffects.None, 0 );
		}

		/// <summary>
		/// Get a rectangle at location 0,0 with the dimensions of the original rectangle
		/// </summary>
		/// <param name="rectangle">The original rectangle</param>
		/// <returns>A rectangle at 0,0 with the same dimensions</returns>
		public static Rectangle AtZero( this Rectangle rectangle )
		{
			// Rectangle is a struct, so only the copy is changed; the caller's rectangle keeps its
			// location.
			rectangle.X = 0;
			rectangle.Y = 0;

			return rectangle;
		}

		/// <summary>
		/// Get a bottom right point of the rectangle based off of the rectangles point and size
		/// </summary>
		/// <param name="rectangle">The rectangle to obtain the point from</param>
		/// <returns>A vector2 of the point on the bottom right</returns>
		public static Vector2 BottomRight( this Rectangle rectangle )
		{
			// Gives the same values as Right and Bottom.
			return new Vector2( rectangle.Location.X + rectangle.Width, rectangle.Y + rectangle.Height );
		}
	}
}
