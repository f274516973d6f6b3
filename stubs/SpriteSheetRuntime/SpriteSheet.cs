// Stand-in for the SpriteSheetRuntime library of XNA's sprite sheet sample: many sprites packed
// into one texture, found by index or by name. The sheets are built by stubs/PongoutPipeline.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    /// <summary>
    /// One texture holding many sprites. An unknown name throws KeyNotFoundException and an index
    /// out of range throws ArgumentOutOfRangeException.
    /// </summary>
    public class SpriteSheet
    {
        #region Fields

        List<Rectangle> spriteRectangles;
        Dictionary<string, int> spriteIndices;

        #endregion

        /// <summary>
        /// The texture all the sprites are packed into.
        /// </summary>
        public Texture2D Texture { get; private set; }

        internal SpriteSheet(Texture2D texture, List<Rectangle> spriteRectangles, Dictionary<string, int> spriteIndices)
        {
            Texture = texture;
            this.spriteRectangles = spriteRectangles;
            this.spriteIndices = spriteIndices;
        }

        /// <summary>
        /// Gets where a sprite lies in the texture.
        /// </summary>
        /// <param name="spriteIndex">the sprite's index</param>
        /// <returns>the sprite's rectangle in the texture</returns>
        public Rectangle SourceRectangle(int spriteIndex)
        {
            return spriteRectangles[spriteIndex];
        }

        /// <summary>
        /// Gets where a sprite lies in the texture.
        /// </summary>
        /// <param name="spriteName">the sprite's name</param>
        /// <returns>the sprite's rectangle in the texture</returns>
        public Rectangle SourceRectangle(string spriteName)
        {
            return spriteRectangles[spriteIndices[spriteName]];
        }

        /// <summary>
        /// Gets a sprite's index from its name.
        /// </summary>
        /// <param name="spriteName">the sprite's name</param>
        /// <returns>the sprite's index</returns>
        public int GetIndex(string spriteName)
        {
            return spriteIndices[spriteName];
        }
    }
}
