// Stand-in pipeline extension for XNA's video importer: writes a placeholder video for
// Microsoft.Xna.Framework.Media.VideoReader (stubs/Media, in the game's assembly).
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace PongoutPipeline
{
    /// <summary>
    /// Writes the duration in ticks, the width and the height.
    /// </summary>
    [ContentTypeWriter]
    public class PlaceholderVideoWriter : ContentTypeWriter<PlaceholderVideoContent>
    {
        protected override void Write(ContentWriter output, PlaceholderVideoContent value)
        {
            output.Write(value.Duration.Ticks);
            output.Write(value.Width);
            output.Write(value.Height);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "Microsoft.Xna.Framework.Media.VideoReader, Pongout";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "Microsoft.Xna.Framework.Media.Video, Pongout";
        }
    }
}
