// Stand-in for XNA's content reader of Video (Microsoft.Xna.Framework.Media): reads what the
// PongoutPipeline video stand-in writes (duration ticks, width, height).
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Reads a Video from an .xnb file.
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            TimeSpan duration = TimeSpan.FromTicks(input.ReadInt64());
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            return new Video(graphics.GraphicsDevice, duration, width, height);
        }
    }
}
