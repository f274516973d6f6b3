// Stand-in pipeline extension for the pipeline of XNA's sprite sheet sample: the sheet being built,
// from the sprite list to the packed texture.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace PongoutPipeline
{
    /// <summary>
    /// A sprite sheet at build time. The importer fills the names and sizes, the processor places
    /// the rectangles and makes the texture.
    /// </summary>
    public class SpriteSheetContent
    {
        /// <summary>
        /// The sprites' names, in index order.
        /// </summary>
        public List<string> SpriteNames = new List<string>();

        /// <summary>
        /// The sprites' rectangles in the texture, in index order.
        /// </summary>
        public List<Rectangle> SpriteRectangles = new List<Rectangle>();

        /// <summary>
        /// The texture the sprites are packed into.
        /// </summary>
        public Texture2DContent Texture;
    }
}
