// Stand-in pipeline extension for the pipeline of XNA's sprite sheet sample: writes a sheet for
// SpriteSheetRuntime.SpriteSheetReader (stubs/SpriteSheetRuntime, in the game's assembly).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace PongoutPipeline
{
    /// <summary>
    /// Writes the texture, the sprite count, then each sprite's name and rectangle in index order.
    /// </summary>
    [ContentTypeWriter]
    public class SpriteSheetWriter : ContentTypeWriter<SpriteSheetContent>
    {
        protected override void Write(ContentWriter output, SpriteSheetContent value)
        {
            output.WriteObject(value.Texture);
            output.Write(value.SpriteNames.Count);
            for (int i = 0; i < value.SpriteNames.Count; i++)
            {
                Rectangle sprite = value.SpriteRectangles[i];
                output.Write(value.SpriteNames[i]);
                output.Write(sprite.X);
                output.Write(sprite.Y);
                output.Write(sprite.Width);
                output.Write(sprite.Height);
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SpriteSheetRuntime.SpriteSheetReader, Pongout";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SpriteSheetRuntime.SpriteSheet, Pongout";
        }
    }
}
