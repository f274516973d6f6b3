// Stand-in for XNA's Video (Microsoft.Xna.Framework.Media), which MonoGame cannot play on DesktopGL.
// It holds only what the stand-in pipeline writes: the duration and the frame size.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// A video loaded from content: its length and frame size.
    /// </summary>
    public class Video
    {
        #region Properties

        /// <summary>
        /// How long the video plays.
        /// </summary>
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// The frame width in pixels.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// The frame height in pixels.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// The device the frames are made on.
        /// </summary>
        internal GraphicsDevice GraphicsDevice { get; private set; }

        #endregion

        internal Video(GraphicsDevice graphicsDevice, TimeSpan duration, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Duration = duration;
            Width = width;
            Height = height;
        }
    }
}
