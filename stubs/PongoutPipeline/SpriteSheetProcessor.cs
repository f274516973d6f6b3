// Stand-in pipeline extension for the pipeline of XNA's sprite sheet sample: packs the sprites of
// the list into one texture. The art is a placeholder, so the texture is plain opaque white.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace PongoutPipeline
{
    /// <summary>
    /// Places the sprites in rows, in index order, and makes the sheet's texture.
    /// </summary>
    [ContentProcessor(DisplayName = "Sprite Sheet - Pongout")]
    public class SpriteSheetProcessor : ContentProcessor<SpriteSheetContent, SpriteSheetContent>
    {
        /// <summary>
        /// A row is closed when the next sprite would make it wider than this.
        /// </summary>
        const int MaxRowWidth = 1024;

        public override SpriteSheetContent Process(SpriteSheetContent input, ContentProcessorContext context)
        {
            int x = 0, y = 0, rowHeight = 0, sheetWidth = 0;
            for (int i = 0; i < input.SpriteRectangles.Count; i++)
            {
                Rectangle sprite = input.SpriteRectangles[i];
                if (x > 0 && x + sprite.Width > MaxRowWidth)
                {
                    x = 0;
                    y += rowHeight;
                    rowHeight = 0;
                }
                input.SpriteRectangles[i] = new Rectangle(x, y, sprite.Width, sprite.Height);
                x += sprite.Width;
                rowHeight = Math.Max(rowHeight, sprite.Height);
                sheetWidth = Math.Max(sheetWidth, x);
            }

            PixelBitmapContent<Color> bitmap = new PixelBitmapContent<Color>(sheetWidth, y + rowHeight);
            byte[] white = new byte[bitmap.Width * bitmap.Height * 4];
            Array.Fill(white, (byte)255);
            bitmap.SetPixelData(white);
            input.Texture = new Texture2DContent();
            input.Texture.Mipmaps.Add(bitmap);
            return input;
        }
    }
}
