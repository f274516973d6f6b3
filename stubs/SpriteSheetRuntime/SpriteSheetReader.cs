// Stand-in for the content reader of the SpriteSheetRuntime library (XNA's sprite sheet sample):
// reads what stubs/PongoutPipeline/SpriteSheetWriter.cs writes.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    /// <summary>
    /// Reads a SpriteSheet from an .xnb file: the texture, the sprite count, then each sprite's
    /// name and rectangle in index order.
    /// </summary>
    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
        {
            Texture2D texture = input.ReadObject<Texture2D>();
            int count = input.ReadInt32();
            List<Rectangle> spriteRectangles = new List<Rectangle>(count);
            Dictionary<string, int> spriteIndices = new Dictionary<string, int>(count);
            for (int i = 0; i < count; i++)
            {
                spriteIndices.Add(input.ReadString(), i);
                spriteRectangles.Add(new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
            }
            return new SpriteSheet(texture, spriteRectangles, spriteIndices);
        }
    }
}
